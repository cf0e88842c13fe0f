/*
 * Runs each race from level load to a win or a loss, and stores progress between sessions. One
 * instance survives scene changes and loads the current level scene additively. Objects in that
 * scene register themselves through SetPlayer, SetRobot, SetRace and AddWall, and GameStart
 * depends on them because it reads their positions. Each frame CheckRank compares z positions to
 * set the rank, both progress bars and the freeze button. Reaching the finish goes through
 * OnEnterRunToEnd, and both outcomes end in RePlay, which unloads the level scene and loads it
 * again.
 */
using DG.Tweening;
using Game;
using Game.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameMgr : MonoBehaviour
{
    /// <summary>
    /// Static handle set in Awake; a later GameMgr would replace it.
    /// </summary>
    public static GameMgr instance;

    /// <summary>
    /// True only from GameStart until ClearState or a failure; CheckRank, the robot's timer and
    /// LevelEnd collisions all test it.
    /// </summary>
    bool isGamePlaying;
    public bool IsGamePlaying => isGamePlaying;

    [HideInInspector]
    public PlayerData playerData;
    [HideInInspector]
    public int curRank;
    [HideInInspector]
    public Robot robot;
    [HideInInspector]
    public Player player;
    [HideInInspector]
    public Transform raceEnd;

    GamePlayTopWindow gamePlayWindow;

    public Material[] mats;

    void Awake()
    {
        instance = this;
        // Kept across scene loads so the save data and event handlers survive while level scenes
        // are swapped beneath it.
        DontDestroyOnLoad(gameObject);
        ClearState();
        SetupPlayerData();
        LoadCurLevelScene();

        // Plain assignment replaces any handlers already on onLevelEnd, while the other two events
        // are added to.
        GameEvents.onLevelEnd = LevelEnd;
        GameEvents.onArriveRaceEnd += OnEnterRunToEnd;
        GameEvents.onLevelFailed += OnLevelFailed;

    }

    private void OnDestroy()
    {
        GameEvents.onLevelEnd -= LevelEnd;
        GameEvents.onArriveRaceEnd -= OnEnterRunToEnd;
        GameEvents.onLevelFailed -= OnLevelFailed;
    }

    void Update()
    {
        CheckRank();
    }

    public void GameStart()
    {
        isGamePlaying = true;
        GameEvents.onGameStart?.Invoke();

        // Distance along z from the player to the finish, used as the denominator for both
        // progress bars; until this runs it stays 100.
        startToEndLength = raceEnd.position.z - player.transform.position.z;

        // Sorts walls by increasing z so a wall's index matches its order along the track, which
        // OnHitWall uses as the word slot.
        walls.Sort((a, b) => (int)(a.transform.position.z - b.transform.position.z));


    }
    void ClearState()
    {
        isGamePlaying = false;
        hasShowFrozenBtn = false;
    }

    /// <summary>
    /// Stops play at once, then after a delay of 3 opens the treasure window for the first skin not
    /// yet unlocked.
    /// </summary>
    void LevelEnd()
    {
        ClearState();
        UIManager.Instance.HideWindow<GamePlayBottomWindow>(true);
        DelayDo.Do(() => {
            // Checks skins 0 to 8 in order; with unlockedSkins 0b111 the first missing one is 3.
            // If all nine are unlocked, toShowMatIndex keeps its previous value.
            for (int i = 0; i < 9; i++)
            {
                if (!playerData.HasSkin(i))
                {
                    TreasureWindow.toShowMatIndex = i;
                    break;
                }
            }
               
            UIManager.Instance.ShowWindow<TreasureWindow>();
        }, 3);
        SoundMgr.instance.PlaySound("sound_success");
    }
    void OnLevelFailed()
    {
        isGamePlaying = false;
    }
    void SetupPlayerData()
    {
        // A missing or empty save gives fresh defaults; otherwise the JSON written by SaveData is
        // restored.
        string data = PlayerPrefs.GetString("PlayerData", string.Empty);
        if(string.IsNullOrEmpty(data))
        {
            playerData = new PlayerData();
        }
        else
        {
            playerData = JsonUtility.FromJson<PlayerData>(data);
        }
    }
    public void SaveData()
    {
        string json = JsonUtility.ToJson(playerData);
        PlayerPrefs.SetString("PlayerData",json);
    }
    public void LoadCurLevelScene()
    {
        // Walls belong to the scene about to load, so the list starts empty and AddWall refills
        // it.
        walls.Clear();
        int index = playerData.levelINdex;
        // Levels past 50 wrap: 51 gives 1 and 73 gives 23, while 100 gives 0, which the clamp
        // raises to 1, so only Level1 to Level50 are named.
        if (index > 50)
        {
            index %= 50;
        }
        curLevelSceneName = "Level" + Mathf.Clamp(index,1, 99999);
        // Additive, so this manager's scene stays loaded; the stored name lets
        // ReLoadCorrectLevelScene unload it.
        SceneManager.LoadScene(curLevelSceneName, LoadSceneMode.Additive);

       gamePlayWindow = UIManager.Instance.ShowWindow<GamePlayTopWindow>();
        gamePlayWindow.ClearRankText();
        gamePlayWindow.ResetProgress();
        gamePlayWindow.SetFightState(true);
        gamePlayWindow.ReShowBeforeStartBtn();
        UIManager.Instance.ShowWindow<GamePlayBottomWindow>();
        gamePlayWindow.UpdateLvIndex();

       
    }


    /// <summary>
    /// Rank 1 when the player reaches the finish counts as a win; any other rank is a loss.
    /// </summary>
    void OnEnterRunToEnd()
    {
        if (curRank == 1)
        {
            gamePlayWindow.SetFightState(false);
            player.EnterRunToEndMode();
            // Advances and saves the level index, so the next load picks the next scene.
            playerData.AddLevel();
            SoundMgr.instance.PlaySound("sound_success");
        }
        else
        {
            LevelFailed();
            

        }
    }
    public void SetRobot(Robot r)
    {
        robot = r;
    }
    public void SetPlayer(Player p)
    {
        player = p;
    }
    public void SetRace(Transform t)
    {
        raceEnd = t;
    }
    /// <summary>
    /// Returns without a player or with i outside 0 to mats.Length-1; otherwise it applies the
    /// material at i, as SetWordSkin does.
    /// </summary>
    public void SetPlayerSkin(int i)
    {
        if (player == null)
        {
            return;
        }
        if(i< 0 || i>= mats.Length)
        {
            return;
        }
        player.SetSkin(mats[i]);
    }
    public void AddWall(WordWall ww)
    {
        walls.Add(ww);
    }
    /// <summary>
    /// The wall's position in the sorted list picks which end-of-run word slot shows its word;
    /// hitting the last wall also calls ShowChaPing.
    /// </summary>
    public void OnHitWall(WordWall ww)
    {
        int index = walls.IndexOf(ww);
        if(index >= 0 && index < walls.Count)
        {
            gamePlayWindow.SetRunEndWord(index, ww.worldOnWall.ToString());
        }
        if(index == walls.Count-1)
        {
         SDKMgr.instance.ShowChaPing();
        }
    }
    public void ShowBQ()
    {
        gamePlayWindow.ShowBq();
    }
    List<WordWall> walls = new List<WordWall>();
    float startToEndLength = 100;

    public void FrozeRobot()
    {
        robot.StopMove();
        robot.ShowIce();
    }
    public float frozenBtnLifeTime = 10;
    /// <summary>
    /// How far along z the robot must lead before the freeze button is offered.
    /// </summary>
    public float distanceToFreezeRobot = 5;
    /// <summary>
    /// Keeps the freeze button to one showing per run; ClearState resets it.
    /// </summary>
    bool hasShowFrozenBtn;
    void CheckRank()
    {
        if(!IsGamePlaying)
        {
            return;
        }
        if(robot == null || player == null)
        {
            return;
        }
        // Positive when the robot is further along z; a tie counts as rank 1 for the player.
        float playerDis = robot.transform.position.z - player.transform.position.z;
        curRank = playerDis>0?2:1;
        gamePlayWindow.SetRankIma(curRank);
        float robotToEnd = raceEnd.position.z - robot.transform.position.z;
        float playerToEnd = raceEnd.position.z - player.transform.position.z;
        // Progress is the fraction covered: with a length of 100 and 40 left, 1 - 40/100 = 0.6.
        gamePlayWindow.SetWordsProgress(1-robotToEnd/ startToEndLength,1-playerToEnd/ startToEndLength);

        if (!hasShowFrozenBtn)
        {
            if(curRank != 1)
            {
                if(playerDis >= distanceToFreezeRobot)
                {
                   // Stores ShowFrozenBtn's result, so if it returns false the check runs again
                   // next frame.
                   hasShowFrozenBtn = gamePlayWindow.ShowFrozenBtn(frozenBtnLifeTime);
                }
            }
        }
    }

    /// <summary>
    /// Records, applies and saves the chosen skin in one step, so the choice survives a restart.
    /// </summary>
    public void SetWordSkin(int i)
    {
        playerData.SetUsingSkin(i);
        player.SetSkin(mats[i]);
        SaveData();
    }

     /// <summary>
     /// Shared end of both outcomes; cancelling the pending auto-replay keeps it from firing a
     /// second reload.
     /// </summary>
     public void RePlay()
    {
        UIManager.Instance.HideWindow<LevelFailedWindow>(true);
        UIManager.Instance.HideWindow<LevelCompleteWindow>(true);
       ReLoadCorrectLevelScene();
        if (hitWallToDelayReplay != null) 
        { 
            StopCoroutine(hitWallToDelayReplay);
        hitWallToDelayReplay = null;
        }
    }

  

    string curLevelSceneName;
    /// <summary>
    /// The unload is asynchronous, so the old level may still be unloading while the new copy
    /// loads.
    /// </summary>
    public void ReLoadCorrectLevelScene()
    {
        SceneManager.UnloadSceneAsync(curLevelSceneName);

        LoadCurLevelScene();
    }

    /// <summary>
    /// Stops the run and schedules RePlay after a delay of 3, so a loss restarts the same level
    /// index.
    /// </summary>
    public void LevelFailed()
    {
        UIManager.Instance.ShowWindow<LevelFailedWindow>();
        UIManager.Instance.HideWindow<GamePlayTopWindow>(true);
        UIManager.Instance.HideWindow<GamePlayBottomWindow>(true);
        player.StopMove();
        ClearState();
        DelayDo.Do(RePlay,3);
        SDKMgr.instance.ShowChaPing();
        SDKMgr.instance.LogGame_LevelFailed(playerData.levelINdex);
        
    }
    public void LevelComplete()
    {
        UIManager.Instance.ShowWindow<LevelCompleteWindow>();
        UIManager.Instance.HideWindow<GamePlayBottomWindow>(true);
        player.StopMove();
        ClearState();
        DelayDo.Do(() => {
            SDKMgr.instance.ShowChaPing();
        }, 1);
        // A win does not reload right away; the coroutine reloads only if play has not resumed
        // before its countdown ends.
        hitWallToDelayReplay = StartCoroutine(HitWallToDelayRePlay());
        SoundMgr.instance.PlaySound("sound_success");

    }

    Coroutine hitWallToDelayReplay;
    /// <summary>
    /// Subtracts Time.deltaTime from 10 each frame; if play restarts first it quits without
    /// replaying, otherwise it calls RePlay once.
    /// </summary>
    IEnumerator HitWallToDelayRePlay()
    {
        if (IsGamePlaying)
        {
            yield break;
        }
        float rePlayTime = 10;
        while (rePlayTime > 0)
        {
            yield return null;
            Debug.Log("waiting for replay");
            if (IsGamePlaying)
            {
                yield break;
            }
            rePlayTime -= Time.deltaTime;
            if (rePlayTime <= 0)
            {
                RePlay();
            }
        }
        hitWallToDelayReplay = null;
    }
}
