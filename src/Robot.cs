/*
 * Rival word that registers with GameMgr and hides its ice until frozen. While play runs and it
 * has not arrived, it switches to a random WordType after 2 seconds, then every 5 to 10 seconds.
 */
using UnityEngine;

public class Robot : Word
{
    void Start()
    {
        GameMgr.instance.SetRobot(this);
        ice.SetActive(false);
    }

   public GameObject ice;
    public void ShowIce()
    {
        if(ice!=null)
        {
            ice.SetActive(true);
        }
    }

    float changeT = 2;
    void Update()
    {
        if(GameMgr.instance.IsGamePlaying == true && hasArriveRaceEnd == false)
        {
            changeT -= Time.deltaTime;
            if(changeT <=0)
            {
                ChangeWord();
            }
        }

    }

    void ChangeWord()
    {
      // The int overload excludes count, so any real type can be picked, including the current
      // one.
      WordType word=  (WordType)Random.Range(0, (int)WordType.count);
        ChangeModel(word);
        ResetChangeT();
    }

    void ResetChangeT()
    {
        changeT = Random.Range(5f, 10f);
    }
}
