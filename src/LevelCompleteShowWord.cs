/*
 * Asset that maps each WordType to a display word, read through an indexer.
 */
using System.Collections.Generic;
using UnityEngine;


[CreateAssetMenu(menuName ="Gmae/LevelCompleteShowWord")]
public class LevelCompleteShowWord : ScriptableObject
{
    public List<WordWord> ww;

    Dictionary<WordType, string> toShowWords;

    /// <summary>
    /// Builds the lookup from ww on first read and keeps it, so later edits to ww are not seen; a
    /// repeated wt makes Dictionary.Add throw, and an unlisted type gives an empty string.
    /// </summary>
    public string this [WordType wt]
    {
        get
        {
            if (toShowWords == null)
            {
                toShowWords = new Dictionary<WordType, string>();
                foreach (var item in ww)
                {
                    toShowWords.Add(item.wt, item.word);
                }
            }
            if(toShowWords.ContainsKey(wt))
            {
                return toShowWords[wt];
            }
            return string.Empty;
        }
    }
}
[System.Serializable]
public class WordWord
{
    public WordType wt;
    public string word;
}
