/*
 * Sets up ad and analytics services and exposes them through a static instance. Awake starts Umeng
 * analytics and initialises the AnyThink SDK. It then loads interstitial, rewarded and banner ads
 * and shows the banner at the bottom. Each ad format gets one listener object, created on its
 * first load and kept in a static field, so later loads reuse it. A rewarded video reports
 * completion through the shared EventDispatcher: ShowReward registers a one-time "SDKCall"
 * listener, and the rewarded listener's onReward dispatches that event. The LogGame_ methods send
 * Umeng events whose names join a fixed prefix with the scene or error text.
 */
using System;
using System.Collections.Generic;
using AnyThinkAds.Api;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SDKMgr : MonoBehaviour {
	/// <summary>
	/// Set in Awake, so it is null until this component has awoken; other scripts such as
	/// GamePlayTopWindow call through it.
	/// </summary>
	public static SDKMgr instance;
	/// <summary>
	/// Each placement id is shared by the load and show calls and by the listeners' reload calls,
	/// so one value covers every request for its format.
	/// </summary>
	public static string mPlacementId_interstitial_all = "YOUR_INTERSTITIAL_PLACEMENT_ID";
	public static string mPlacementId_rewardvideo_all = "YOUR_REWARDED_VIDEO_PLACEMENT_ID";
	public static string mPlacementId_banner_all = "YOUR_BANNER_PLACEMENT_ID";
	Action onRewardSuccess;
	/// <summary>
	/// The listener instances are static and created lazily, so setListener runs only on the first
	/// load of each format, not on every reload.
	/// </summary>
	private static ATCallbackListener callbackListener;
	private static InterstitalCallback callback;
	private static BannerCallback bannerCallback;

	private void Awake()
	{
		instance = this;
		Umeng.Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_APP_KEY", "umeng");
		// The SDK is initialised before any load call is issued, and the banner show is requested
		// right after its load request.
		ATSDKAPI.setLogDebug(true);
        ATSDKAPI.initSDK("YOUR_ANYTHINK_APP_ID", "YOUR_ANYTHINK_APP_KEY");
		loadInterstitialAd();
		loadVideo();
		loadBannerAd();
		showBannerAd();
    }

    // 实现加载视频的方法，需要时调用
    public static void loadVideo()
    {
        // Only the first call creates and registers the listener. Every call requests a new
        // rewarded ad for the same placement, including the reloads after an ad closes.
        if (callbackListener == null) { 
            callbackListener = new ATCallbackListener();
            Debug.Log("Developer init video....placementId:"+ mPlacementId_rewardvideo_all);
            ATRewardedVideo.Instance.setListener(callbackListener);
        }
        ATRewardedVideo.Instance.loadVideoAd(mPlacementId_rewardvideo_all);
    }

    public static void loadInterstitialAd()
    {
        if (callback == null)
        {
            callback = new InterstitalCallback();
            ATInterstitialAd.Instance.setListener(callback);
        }
        // A new dictionary is built on each call. The reload paths in ShowChaPing and
        // onInterstitialAdClose pass null instead of this dictionary.
        Dictionary<String, String> localInfoDic = new Dictionary<String, String>();
        //不将视频广告作为插屏广告使用
        localInfoDic.Add("UseRewardedVideoAsInterstitial", "0");
        ATInterstitialAd.Instance.loadInterstitialAd(mPlacementId_interstitial_all, localInfoDic);
    }

    public void loadBannerAd()
    {
        if (bannerCallback == null)
        {
            bannerCallback = new BannerCallback();
            ATBannerAd.Instance.setListener(bannerCallback);
        }
        Dictionary<string,object> bannerDict = new Dictionary<string, object>();

        // Requests a 960 by 100 banner and passes that same width, 960, as the adaptive width,
        // with portrait orientation.
        ATSize size = new ATSize ( 960, 100, true );
        bannerDict.Add(ATBannerAdLoadingExtra.kATBannerAdLoadingExtraBannerAdSizeStruct, size);
        bannerDict.Add(ATBannerAdLoadingExtra.kATBannerAdLoadingExtraAdaptiveWidth, size.width);
        bannerDict.Add(ATBannerAdLoadingExtra.kATBannerAdLoadingExtraAdaptiveOrientation, ATBannerAdLoadingExtra.kATBannerAdLoadingExtraAdaptiveOrientationPortrait);
        // 应保证该广告位已创建
        ATBannerAd.Instance.loadBannerAd(mPlacementId_banner_all, bannerDict);
    }

    /* 广告创建后就会进行展示，如果不想展示，Hide*/
    public void showBannerAd()
    {
        // Shows the banner at the bottom position. reshowBannerAd calls the same SDK method
        // without a position argument.
        ATBannerAd.Instance.showBannerAd(mPlacementId_banner_all , ATBannerAdLoadingExtra.kATBannerAdShowingPisitionBottom);
    }

    /*清除广告的方法*/
    public void removeBannerAd()
    {
        ATBannerAd.Instance.cleanBannerAd(mPlacementId_banner_all);
    }

    /*隐藏广告的方法*/
    public void hideBannerAd()
    {
        ATBannerAd.Instance.hideBannerAd(mPlacementId_banner_all);
    }

    /*重新显示隐藏广告的方法*/
    public void reshowBannerAd()
    {
        ATBannerAd.Instance.showBannerAd(mPlacementId_banner_all);
    }

    /// <summary>
    /// If no interstitial is ready, this first requests a new load and then still calls show. Any
    /// exception from the show call is logged as a warning and swallowed, so gameplay carries on.
    /// </summary>
    public void ShowChaPing()
    {
        //在显示广告之前判断广告是否以及加载成功
        if (!ATInterstitialAd.Instance.hasInterstitialAdReady(mPlacementId_interstitial_all))
        {
            Debug.Log("没有广告了");
            //再加载新的广告
            ATInterstitialAd.Instance.loadInterstitialAd(mPlacementId_interstitial_all, null);
        }
        try
        {
            ATInterstitialAd.Instance.showInterstitialAd(mPlacementId_interstitial_all);
        }
        catch (Exception e)
        {
            Debug.LogWarning("弹出插屏广告这里发生了异常");
        }

    }
	/// <summary>
	/// Returns true unconditionally. GamePlayTopWindow.ShowFrozenBtn uses it as its only gate.
	/// </summary>
	public bool IsCanShowReward()
    {
        return true;
    }
    /// <summary>
    /// Logs "goingToShow_reward", then registers the once-only listener before showing, so
    /// onReward's "SDKCall" dispatch finds it. In this code only onReward dispatches SDKCall, so a
    /// skipped or failed ad never reaches onSuccess; its listener stays pending and the next
    /// ShowReward only replaces the onSuccess it will run. onSuccess is handed to
    /// MainThreadCall.SafeCallback rather than called directly.
    /// </summary>
    public void ShowReward(Action onSuccess)
	{
        LogGame_StartToShowAD("reward");
		if (onRewardSuccess == null)
		{
			Singleton<EventDispatcher>.Instance.AddListenerOnce("SDKCall", (evtId, paras) => {
				Action success = onRewardSuccess;
				onRewardSuccess = null;
				MainThreadCall.SafeCallback(()=>success?.Invoke());
			});
		}
		onRewardSuccess = onSuccess;
		if (!ATRewardedVideo.Instance.hasAdReady(mPlacementId_rewardvideo_all))
		{
			Debug.Log("没有广告了");
            //再加载新的广告
            ATRewardedVideo.Instance.loadVideoAd(mPlacementId_rewardvideo_all);
		}
		// Follows the same pattern as the interstitial: show is attempted even right after a fresh
		// load request, and any exception is only logged.
		try
		{
			ATRewardedVideo.Instance.showAd(mPlacementId_rewardvideo_all);
		}
		catch (Exception e)
		{
			Debug.LogWarning("弹出视频广告这里发生了异常");
		}
    }

	/// <summary>
	/// For example, levelID 7 sends "game_maxlevel" with levelIndex "7".
	/// </summary>
	public void LogGame_maxlevelEvent(int levelID)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters["levelIndex"] = levelID.ToString();
		Umeng.Analytics.Event("game_maxlevel",parameters);
	}
	/// <summary>
	/// The scene is part of the event name, so each scene is a separate event. For example,
	/// "RobotFrozen" gives "ad_rewardShowFinish_RobotFrozen".
	/// </summary>
	public void LogGame_RewardShowFinish(string rewardScene)
	{
		Umeng.Analytics.Event("ad_rewardShowFinish_" + rewardScene);
	}
	public void LogGame_SkinUnlock(int i)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters["skinIndex"] = i.ToString();
		Umeng.Analytics.Event("game_skinUnlock", parameters);
	}

	public void LogGame_LevelFailed(int i)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters["levelIndex"] = i.ToString();
		Umeng.Analytics.Event("game_levelFailed", parameters);
	}
	public void LogGame_StartToShowAD(string adScene)
	{
		Umeng.Analytics.Event("goingToShow_" + adScene);
	}
	public void LogGame_NotReadyToShowAD(string adScene )
	{
		Umeng.Analytics.Event("notReadyToShow_" + adScene);
	}	
	public void LogGame_SuccessfullyShowAD(string adScene)
	{
		Umeng.Analytics.Event("successfullyShow_" + adScene);
	}	
	/// <summary>
	/// The error text is appended as is, so each distinct error string becomes its own event name.
	/// For example, scene "reward" with err "timeout" gives "failedToShow_reward_timeout".
	/// </summary>
	public void LogGame_FailedToShowAD(string adScene, string err)
	{
		Umeng.Analytics.Event("failedToShow_" + adScene + "_" + err);
	}	
	public void LogGame_FailedToLoadIntersitial(string err)
	{
		Umeng.Analytics.Event("failedToLoad_Interstitial_" + err);
	}	
	/// <summary>
	/// Both the placement id and the error go into the name, as "failedToLoad_Reward_" + id + "_" +
	/// err.
	/// </summary>
	public void LogGame_FailedToLoadRV(string id, string err)
	{
		Umeng.Analytics.Event("failedToLoad_Reward_" + id + "_" + err);
	}
    /// <summary>
    /// Mostly writes logs. Closing an interstitial triggers a reload with null extras, and each
    /// show dispatches "SDKInter" through the EventDispatcher.
    /// </summary>
    class InterstitalCallback : ATInterstitialAdListener
    {
        #region ATInterstitialAdListener impletation

        public void onInterstitialAdClick(string placementId, ATCallbackInfo callbackInfo)
        {
            Debug.Log("Developer callback onInterstitialAdClick :" + placementId);
        }

        public void onInterstitialAdClose(string placementId, ATCallbackInfo callbackInfo)
        {
            Debug.Log("Developer callback onInterstitialAdClose :" + placementId);
            // 插屏关闭后可再次加载
            ATInterstitialAd.Instance.loadInterstitialAd(mPlacementId_interstitial_all, null);
        }

        public void onInterstitialAdEndPlayingVideo(string placementId, ATCallbackInfo callbackInfo)
        {
            Debug.Log("Developer callback onInterstitialAdEndPlayingVideo :" + placementId);
        }

        public void onInterstitialAdFailedToPlayVideo(string placementId, string code, string message)
        {
            Debug.Log("广告播放失败" + placementId + "--code:" + code + "--msg:" + message);
            Debug.Log("Developer callback onInterstitialAdFailedToPlayVideo :" + placementId + "--code:" + code + "--msg:" + message);
        }

        public void onInterstitialAdLoad(string placementId)
        {
            Debug.Log("Developer callback onInterstitialAdLoad :" + placementId);
        }

        public void onInterstitialAdLoadFail(string placementId, string code, string message)
        {
            Debug.Log("插屏广告加载失败");
            Debug.Log("Developer callback onInterstitialAdLoadFail :" + placementId + "--code:" + code + "--msg:" + message);
        }

        public void onInterstitialAdShow(string placementId, ATCallbackInfo callbackInfo)
        {
            Debug.Log("Developer callback onInterstitialAdShow :" + placementId);
			Singleton<EventDispatcher>.Instance.DispatchEvent("SDKInter");
		}

        public void onInterstitialAdStartPlayingVideo(string placementId, ATCallbackInfo callbackInfo)
        {
            Debug.Log("Developer callback onInterstitialAdStartPlayingVideo :" + placementId);
        }

        public void onInterstitialAdFailedToShow(string placementId)
        {
            Debug.Log("Developer callback onInterstitialAdFailedToShow :" + placementId);
        }
        #endregion
    }
    //视频广告的回调集成了ATRewardedVideoListener
    class ATCallbackListener : ATRewardedVideoListener
    {
        #region 视频广告回调实现视频广告回调接口
        public void onRewardedVideoAdLoaded(string placementId)
        {
            Debug.Log("Developer onRewardedVideoAdLoaded------");
        }

        public void onRewardedVideoAdLoadFail(string placementId, string code, string message)
        {
            Debug.Log("视频广告加载失败"+code+"--message:"+message);
            Debug.Log("Developer onRewardedVideoAdLoadFail------:code" + code + "--message:" + message);
        }

        public void onRewardedVideoAdPlayStart(string placementId, ATCallbackInfo callbackInfo)
        {
            Debug.Log("Developer onRewardedVideoAdPlayStart------");
        }

        public void onRewardedVideoAdPlayEnd(string placementId, ATCallbackInfo callbackInfo)
        {
            Debug.Log("Developer onRewardedVideoAdPlayEnd------");
        }

        public void onRewardedVideoAdPlayFail(string placementId, string code, string message)
        {
            Debug.Log("Developer onRewardedVideoAdPlayFail------code:" + code+"---message:"+message);
        }

        /// <summary>
        /// Reloads after every close, rewarded or not, so the next ShowReward has an ad to request.
        /// isReward is only logged here.
        /// </summary>
        public void onRewardedVideoAdPlayClosed(string placementId, bool isReward, ATCallbackInfo callbackInfo)
        {
            Debug.Log("Developer onRewardedVideoAdPlayClosed------isReward:" + isReward);
            ATRewardedVideo.Instance.loadVideoAd(mPlacementId_rewardvideo_all);
        }

        public void onRewardedVideoAdPlayClicked(string placementId, ATCallbackInfo callbackInfo)
        {
            Debug.Log("Developer onRewardVideoAdPlayClicked------");
        }
        /// <summary>
        /// This is the only place that dispatches "SDKCall", which is what runs the onSuccess
        /// passed to ShowReward.
        /// </summary>
        public void onReward(string placementId, ATCallbackInfo callbackInfo)
        {
            Debug.Log("Developer onReward------");
			Singleton<EventDispatcher>.Instance.DispatchEvent("SDKCall");
		}
        #endregion
    }

    /*banner广告的回调*/
    class BannerCallback : ATBannerAdListener
    {
        #region ATBannerAdListener Impletation
        /// <summary>
        /// The banner callbacks only write logs; they change no state and trigger no reloads.
        /// </summary>
        public void onAdAutoRefresh(string placementId, ATCallbackInfo callbackInfo)
        {
            //广告自动刷新成功
            Debug.Log("广告自动刷新成功");
        }

        public void onAdAutoRefreshFail(string placementId, string code, string message)
        {
            Debug.Log("广告自动刷新失败");
            Debug.Log("Developer callback onAdAutoRefreshFail : " + placementId + "--code:" + code + "--msg:" + message);
        }

        public void onAdClick(string placementId, ATCallbackInfo callbackInfo)
        {
            //打印广告点击的状态
            Debug.Log("广告被点击");
        }

        public void onAdClose(string placementId)
        {
            Debug.Log("Developer callback onAdClose :" + placementId);
        }

        public void onAdCloseButtonTapped(string placementId, ATCallbackInfo callbackInfo)
        {
        }

        public void onAdImpress(string placementId, ATCallbackInfo callbackInfo)
        {
            //广告展示成功
            Debug.Log("广告展示成功");
        }

        public void onAdLoad(string placementId)
        {
            //广告加载成功
            Debug.Log("广告加载成功");
            Debug.Log("Developer callback onAdLoad :" + placementId);
        }

        public void onAdLoadFail(string placementId, string code, string message)
        {
            Debug.Log("广告加载失败");
            Debug.Log("Developer callback onAdLoadFail : : " + placementId + "--code:" + code + "--msg:" + message);
        }
        #endregion
    }
}
