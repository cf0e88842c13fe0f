/*
 * Drives the top HUD during a race. It shows the robot and player progress markers, the rank
 * badge, the level numbers, the racing or run-to-end panel, a timed freeze offer and floating
 * pop-up images. GameMgr drives it through the public setters. The start and skin buttons hide on
 * the game-start event, and ReShowBeforeStartBtn brings them back. The freeze offer counts down in
 * Update; when tapped, it shows a rewarded ad whose success freezes the robot.
 */
using UnityEngine;
using Game.UI;
using UnityEngine.UI;
using DG.Tweening;

public class GamePlayTopWindow : BaseWindow
{
    public RectTransform robotSlider;
    public RectTransform playerSlider;

    public Image rankIma;
    public Sprite r1;
    public Sprite r2;

    /// <summary>
    /// Holds the last rank passed to SetRankIma. It starts at 0, so the first call with rank 1 or 2
    /// always updates the image.
    /// </summary>
    int curShowingRank;
    /// <summary>
    /// x and y are the anchored x positions for progress 0 and progress 1.
    /// </summary>
    public Vector2 wordProgress;
    public GameObject racingObj;
    public GameObject runToEndObj;//奔跑到单词终点模式
    public Text[] runEndWordsTexts;
    public GameObject startBtn;
    public GameObject skinBtn;
    public GameObject freezeObj;
    /// <summary>
    /// Set by ShowFrozenBtn and read in Update to run the freeze countdown.
    /// </summary>
    float freezeLifeTime;
    float freezeShowTime;
    public Image fIma;

    public Image[] bqImas;
    public Sprite[] bqs;

    public Text curLvIndexT;
    public Text nextLvIndexT;
    protected override void OnInitProperty(ref UIWindowProperty property)
    {
        property.windowType = UIWindowType.Normal;
        property.bgMaskMode = UIWindowBgMaskMode.None;
        GameEvents.onGameStart += OnGameStart;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GameEvents.onGameStart -= OnGameStart;
    }
    public void UpdateLvIndex()
    { 
        int i = GameMgr.instance.playerData.levelINdex;
        curLvIndexT.text = i.ToString();
        nextLvIndexT.text = (i+1).ToString();
    }

    protected override void Update()
    {
        base.Update();
        if (freezeObj.activeSelf)
        {
            // Computes the remaining time. For example, with lifeTime 5 shown at 10 s, at 12 s t
            // is 3 and the fill is 0.6; at 15 s the panel hides.
            float t = freezeLifeTime - (Time.time- freezeShowTime);
            fIma.fillAmount = Mathf.Clamp01(t/freezeLifeTime);
            if (t <= 0)
            {
                freezeObj.SetActive(false);
            }
        }
    }
    private void OnGameStart()
    {
        startBtn.SetActive(false);
        skinBtn.SetActive(false);
    }

    public void ReShowBeforeStartBtn()
    {
        startBtn.SetActive(true);
        skinBtn.SetActive(true);
    }

    protected override void OnClickButton(GameObject go)
    {
        // The start and skin buttons only work before a race; the frozen button is handled in any
        // state.
        if (!GameMgr.instance.IsGamePlaying)
        {
            if (go == startBtn)
            {
                GameMgr.instance.GameStart();
            }
			else if (go == skinBtn)
			{
				UIManager.Instance.ShowWindow<SkinWindow>();
			}
        }
        if (go.name == "FrozenBtn")
        { 
            // The panel hides at once, but the robot freezes later, and only if the ad's reward
            // callback fires.
            SDKMgr.instance.ShowReward(()=> 
            {
                GameMgr.instance.FrozeRobot();
				SDKMgr.instance.LogGame_RewardShowFinish("RobotFrozen");
				});
            freezeObj.SetActive(false);
        }
    }
    public void ResetProgress()
    {
        robotSlider.anchoredPosition = new Vector2(wordProgress.x, 0);
        playerSlider.anchoredPosition = new Vector2(wordProgress.x, 0);
    }

    public void SetWordsProgress(float robotP,float playerP)
    {
        // Lerp clamps progress to 0..1. For example, with wordProgress (-300, 300), a progress of
        // 0.5 puts the marker at 0.
        robotSlider.anchoredPosition = new Vector2(Mathf.Lerp(wordProgress.x, wordProgress.y, robotP), 0);
        playerSlider.anchoredPosition = new Vector2(Mathf.Lerp(wordProgress.x, wordProgress.y, playerP), 0);
    }
    public void ClearRankText()
    {
        rankIma.gameObject.SetActive(false);
    }
    public void SetRankIma(int r)
    {
        if (r != curShowingRank)
        {
            if (!rankIma.gameObject.activeSelf)
            {
                rankIma.gameObject.SetActive(true);
            }
            curShowingRank = r;
            // Any rank other than 1 shows r2.
            rankIma.sprite = r == 1 ? r1 : r2;
            rankIma.SetNativeSize();
        }
    }

    public void SetFightState(bool isShowingRacing)
    {
        if (isShowingRacing)
        {
            racingObj.SetActive(true);
            runToEndObj.SetActive(false);
        }
        else
        {
            racingObj.SetActive(false);
            runToEndObj.SetActive(true);
        }
        // Both modes reset every run-end slot to "?" until SetRunEndWord fills it by index.
        foreach (var item in runEndWordsTexts)
        {
            item.text = "?";
        }
    }

    public void SetRunEndWord(int i,string s)
    {
        runEndWordsTexts[i].text = s;
    }

	/// <summary>
	/// Returns false without showing anything when IsCanShowReward says no. Otherwise it starts a
	/// full countdown from the current time.
	/// </summary>
	public bool ShowFrozenBtn(float lifeTime)
	{
        if (!SDKMgr.instance.IsCanShowReward())
        {
            return false;
        }
		freezeObj.SetActive(true);
        freezeLifeTime = lifeTime;
        fIma.fillAmount = 1;
        freezeShowTime = Time.time;
        return true;
	}

    public void ShowBq()
    {
        // The images work as a pool. The first inactive one is used and rejoins the pool when its
        // rise completes; if all are active, the call does nothing.
        Image showIma = null;
        foreach (var item in bqImas)
        {
            if (!item.gameObject.activeSelf)
            {
                showIma = item;
                break;
            }
        }
        if (showIma == null)return;
        int index = Random.Range(0,bqs.Length); 
        showIma.sprite = bqs[index];
        showIma.SetNativeSize();
        showIma.gameObject.SetActive(true);
        showIma.transform.localPosition = Vector3.zero;
        // Stops any earlier movement tween on this transform before starting a new rise of 120
        // units over 1 s.
        showIma.transform.DOKill();
        showIma.transform.DOLocalMoveY(120,1).OnComplete(()=> 
        {
            showIma.gameObject.SetActive(false);
        } );
        // Alpha is reset to opaque because the previous fade left the image transparent. The 0.8 s
        // fade ends before the 1 s rise hides the image.
        showIma.color = Color.white;
        showIma.DOFade(0,0.8f);
    }
}
