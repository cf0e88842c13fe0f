/*
 * Saved record of level, current skin and an unlocked-skin bitmask; unlocking a skin or finishing
 * a level saves at once.
 */
using UnityEngine;
[System.Serializable]
public class PlayerData 
{
    public int levelINdex = 1;

    public int curSkinIndex;
    /// <summary>
    /// Bit i marks skin i; the start value 1 unlocks only skin 0, and HasSkin(3) tests 8.
    /// </summary>
    public int unlockedSkins = 1;
    public bool HasSkin(int i)
    {
        return (unlockedSkins & (1 << i)) != 0;
    }
    public void UnlockSkin(int i)
    {
        unlockedSkins |= (1 << i);
        GameMgr.instance.SaveData();
        SDKMgr.instance.LogGame_SkinUnlock(i);
    }
    public void SetUsingSkin(int i)
    {
        curSkinIndex = i;
    }
    public void AddLevel()
    {
        levelINdex += 1;
        GameMgr.instance.SaveData();
        // Logs the level just finished.
        SDKMgr.instance.LogGame_maxlevelEvent(levelINdex-1);
    }
}
