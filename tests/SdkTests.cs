/*
 * SDKMgr on its own object as the main scene holds it, and the lifecycle reports.
 */
using System.Linq;
using AnyThinkAds.Api;
using UnityEngine;
using Xunit;

public class SdkTests
{
    static SDKMgr Sdk()
    {
        // Reuses an SDKMgr already made by an earlier test, so its start-up does not run again.
        return SDKMgr.instance != null ? SDKMgr.instance : new GameObject("SDKMgr").AddComponent<SDKMgr>();
    }

    [Fact]
    public void Awake_StartsAnalyticsAndTheSdkThenLoadsAllAdsAndShowsTheBanner()
    {
        // Adding the component runs its start-up, and the lines below must appear in this order,
        // with other lines allowed between them.
        string log = World.Log(() => new GameObject("SDKMgr").AddComponent<SDKMgr>());
        string[] expected =
        {
            "[Umeng] start YOUR_UMENG_APP_KEY umeng", "[AnyThink] initSDK YOUR_ANYTHINK_APP_ID",
            "[AnyThink] interstitial load YOUR_INTERSTITIAL_PLACEMENT_ID UseRewardedVideoAsInterstitial=0",
            "[AnyThink] rewarded load YOUR_REWARDED_VIDEO_PLACEMENT_ID", "[AnyThink] banner load YOUR_BANNER_PLACEMENT_ID",
            "[AnyThink] banner show YOUR_BANNER_PLACEMENT_ID bottom",
        };
        // Starting at -1 only requires the first line to be present.
        int at = -1;
        foreach (var line in expected)
        {
            int next = log.IndexOf(line);
            Assert.True(next > at, line);
            at = next;
        }
        // ATBannerAd keeps each shown placement in m_Shown.
        Assert.Contains("YOUR_BANNER_PLACEMENT_ID", ATBannerAd.Instance.m_Shown);
    }

    [Fact]
    public void ShowChaPing_LoadsFirstWhenNoneIsReadyAndReloadsAfterTheClose()
    {
        var sdk = Sdk();
        string old = SDKMgr.mPlacementId_interstitial_all;
        // A placement not yet loaded makes ShowChaPing load before it shows; finally restores the
        // shared static.
        SDKMgr.mPlacementId_interstitial_all = "fresh_interstitial";
        try
        {
            string log = World.Log(() => sdk.ShowChaPing());
            // Only ad lines and the close callback are kept, so analytics lines cannot disturb the
            // order check.
            var lines = log.Split('\n').Where(l => l.StartsWith("[AnyThink]") || l.StartsWith("Developer callback onInterstitialAdClose")).ToList();
            Assert.Equal(new[]
            {
                "[AnyThink] interstitial load fresh_interstitial", "[AnyThink] interstitial show fresh_interstitial",
                "Developer callback onInterstitialAdClose :fresh_interstitial", "[AnyThink] interstitial load fresh_interstitial",
            }, lines);
            // After the close an ad is loaded again and ready.
            Assert.True(ATInterstitialAd.Instance.hasInterstitialAdReady("fresh_interstitial"));
        }
        finally { SDKMgr.mPlacementId_interstitial_all = old; }
    }

    [Fact]
    public void ShowReward_RunsOnSuccessOnceOnTheFrameAfterTheReward()
    {
        var sdk = Sdk();
        int first = 0, second = 0;
        string log = World.Log(() => sdk.ShowReward(() => first++));
        Assert.Contains("[Umeng] event goingToShow_reward", log);
        // The reward callback comes before the reload that follows the show.
        Assert.True(log.IndexOf("Developer onReward") < log.IndexOf("[AnyThink] rewarded load", log.IndexOf("rewarded show")));
        Assert.Equal(0, first);
        // onSuccess does not run inside ShowReward but on the next frame.
        World.Frames(1);
        Assert.Equal(1, first);
        // A bare SDKCall dispatch must not run the first callback again.
        Singleton<EventDispatcher>.Instance.DispatchEvent("SDKCall");
        sdk.ShowReward(() => second++);
        World.Frames(2);
        Assert.Equal(1, first);
        Assert.Equal(1, second);
        Assert.True(ATRewardedVideo.Instance.hasAdReady(SDKMgr.mPlacementId_rewardvideo_all));
        Assert.True(sdk.IsCanShowReward());

        int skipped = 0, third = 0;
        // When the player skips, no reward is given and that callback never runs; finally resets
        // the shared flag.
        ATRewardedVideo.Instance.playerSkips = true;
        try { sdk.ShowReward(() => skipped++); }
        finally { ATRewardedVideo.Instance.playerSkips = false; }
        World.Frames(1);
        // The later ShowReward runs only its own callback, not the skipped one.
        sdk.ShowReward(() => third++);
        World.Frames(1);
        Assert.Equal(0, skipped);
        Assert.Equal(1, third);
    }

    [Fact]
    public void Banner_HidesReshowsAndIsGoneOnceRemoved()
    {
        var sdk = Sdk();
        string id = SDKMgr.mPlacementId_banner_all;
        sdk.hideBannerAd();
        Assert.DoesNotContain(id, ATBannerAd.Instance.m_Shown);
        sdk.reshowBannerAd();
        Assert.Contains(id, ATBannerAd.Instance.m_Shown);
        sdk.removeBannerAd();
        // Once removed, the banner cannot be reshown and must be loaded and shown again.
        sdk.reshowBannerAd();
        Assert.DoesNotContain(id, ATBannerAd.Instance.m_Shown);
        sdk.loadBannerAd();
        sdk.showBannerAd();
        Assert.Contains(id, ATBannerAd.Instance.m_Shown);
    }

    [Fact]
    public void LogGame_SendsEachEventWithItsName()
    {
        var sdk = Sdk();
        string log = World.Log(() =>
        {
            sdk.LogGame_maxlevelEvent(7);
            sdk.LogGame_RewardShowFinish("RobotFrozen");
            sdk.LogGame_SkinUnlock(3);
            sdk.LogGame_LevelFailed(2);
            sdk.LogGame_StartToShowAD("reward");
            sdk.LogGame_NotReadyToShowAD("reward");
            sdk.LogGame_SuccessfullyShowAD("inter");
            sdk.LogGame_FailedToShowAD("reward", "timeout");
            sdk.LogGame_FailedToLoadIntersitial("e1");
            sdk.LogGame_FailedToLoadRV("p1", "e2");
        });
        // Each call logs one event, with parts joined by underscores and numbers written as
        // name=value.
        Assert.Equal(new[]
        {
            "[Umeng] event game_maxlevel levelIndex=7", "[Umeng] event ad_rewardShowFinish_RobotFrozen",
            "[Umeng] event game_skinUnlock skinIndex=3", "[Umeng] event game_levelFailed levelIndex=2",
            "[Umeng] event goingToShow_reward", "[Umeng] event notReadyToShow_reward", "[Umeng] event successfullyShow_inter",
            "[Umeng] event failedToShow_reward_timeout", "[Umeng] event failedToLoad_Interstitial_e1",
            "[Umeng] event failedToLoad_Reward_p1_e2",
        }, log.Trim().Split('\n').Select(l => l.Trim()));
    }

    [Fact]
    public void LifeCycle_ReportsPauseResumeAndQuit()
    {
        // The lifecycle object is made only once across tests.
        if (Object.FindObjectOfType<UmengAndroidLifeCycleCallBack>() == null)
            new GameObject("Umeng").AddComponent<UmengAndroidLifeCycleCallBack>();
        // One frame lets the new component start before the pause and quit are sent.
        World.Frames(1);
        string log = World.Log(() =>
        {
            Engine.Pause(true);
            Engine.Pause(false);
            Engine.Quit();
        });
        // Pausing, resuming and quitting each log one line, in that order.
        Assert.Equal(new[] { "[Umeng] pause", "[Umeng] resume", "[Umeng] kill process" }, log.Trim().Split('\n').Select(l => l.Trim()));
    }
}
