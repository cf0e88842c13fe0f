/*
 * Stand-in for the AnyThink ad SDK (AnyThinkAds.Api), an ad service that is not rebuilt here: each
 * placement is loaded at once with its loaded callback; showing a loaded ad calls the listener as a
 * finished ad would (or, for a rewarded ad the player skips, as a closed one without reward), and
 * showing one that is not loaded calls the failed callback. Every call is logged as one line.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace AnyThinkAds.Api
{
    public class ATCallbackInfo { }

    public class ATSize
    {
        public int width, height;
        public bool usesPixel;
        public ATSize(int width, int height, bool usesPixel) { this.width = width; this.height = height; this.usesPixel = usesPixel; }
    }

    public static class ATBannerAdLoadingExtra
    {
        public const string kATBannerAdLoadingExtraBannerAdSizeStruct = "banner_ad_size_struct";
        public const string kATBannerAdLoadingExtraAdaptiveWidth = "adaptive_width";
        public const string kATBannerAdLoadingExtraAdaptiveOrientation = "adaptive_orientation";
        public const int kATBannerAdLoadingExtraAdaptiveOrientationPortrait = 1;
        public const string kATBannerAdShowingPisitionBottom = "bottom";
    }

    public interface ATInterstitialAdListener
    {
        void onInterstitialAdLoad(string placementId);
        void onInterstitialAdLoadFail(string placementId, string code, string message);
        void onInterstitialAdShow(string placementId, ATCallbackInfo callbackInfo);
        void onInterstitialAdFailedToShow(string placementId);
        void onInterstitialAdStartPlayingVideo(string placementId, ATCallbackInfo callbackInfo);
        void onInterstitialAdEndPlayingVideo(string placementId, ATCallbackInfo callbackInfo);
        void onInterstitialAdFailedToPlayVideo(string placementId, string code, string message);
        void onInterstitialAdClick(string placementId, ATCallbackInfo callbackInfo);
        void onInterstitialAdClose(string placementId, ATCallbackInfo callbackInfo);
    }

    public interface ATRewardedVideoListener
    {
        void onRewardedVideoAdLoaded(string placementId);
        void onRewardedVideoAdLoadFail(string placementId, string code, string message);
        void onRewardedVideoAdPlayStart(string placementId, ATCallbackInfo callbackInfo);
        void onRewardedVideoAdPlayEnd(string placementId, ATCallbackInfo callbackInfo);
        void onRewardedVideoAdPlayFail(string placementId, string code, string message);
        void onRewardedVideoAdPlayClosed(string placementId, bool isReward, ATCallbackInfo callbackInfo);
        void onRewardedVideoAdPlayClicked(string placementId, ATCallbackInfo callbackInfo);
        void onReward(string placementId, ATCallbackInfo callbackInfo);
    }

    public interface ATBannerAdListener
    {
        void onAdLoad(string placementId);
        void onAdLoadFail(string placementId, string code, string message);
        void onAdImpress(string placementId, ATCallbackInfo callbackInfo);
        void onAdClick(string placementId, ATCallbackInfo callbackInfo);
        void onAdAutoRefresh(string placementId, ATCallbackInfo callbackInfo);
        void onAdAutoRefreshFail(string placementId, string code, string message);
        void onAdClose(string placementId);
        void onAdCloseButtonTapped(string placementId, ATCallbackInfo callbackInfo);
    }

    public static class ATSDKAPI
    {
        /// <summary>
        /// initSDK and setLogDebug only write a log line in this stub. The real SDK sets itself up
        /// with the given app id and key.
        /// </summary>
        public static void initSDK(string appId, string appKey) { Debug.Log("[AnyThink] initSDK " + appId); }
        public static void setLogDebug(bool isDebug) { Debug.Log("[AnyThink] setLogDebug " + isDebug); }
    }

    public class ATInterstitialAd
    {
        public static readonly ATInterstitialAd Instance = new ATInterstitialAd();
        ATInterstitialAdListener m_Listener;
        readonly HashSet<string> m_Loaded = new HashSet<string>();

        public void setListener(ATInterstitialAdListener listener) { m_Listener = listener; Debug.Log("[AnyThink] interstitial setListener"); }
        /// <summary>
        /// In this stub a load always succeeds and calls the listener before the method returns.
        /// The real SDK loads over the network and reports later, or calls
        /// onInterstitialAdLoadFail.
        /// </summary>
        public void loadInterstitialAd(string placementId, Dictionary<string, string> extra)
        {
            Debug.Log("[AnyThink] interstitial load " + placementId + (extra == null ? "" : " " + string.Join(",", extra.Select(kv => kv.Key + "=" + kv.Value))));
            m_Loaded.Add(placementId);
            m_Listener?.onInterstitialAdLoad(placementId);
        }
        public bool hasInterstitialAdReady(string placementId) { return m_Loaded.Contains(placementId); }
        public void showInterstitialAd(string placementId)
        {
            Debug.Log("[AnyThink] interstitial show " + placementId);
            if (!m_Loaded.Remove(placementId)) { m_Listener?.onInterstitialAdFailedToShow(placementId); return; }
            var info = new ATCallbackInfo();
            m_Listener?.onInterstitialAdShow(placementId, info);
            m_Listener?.onInterstitialAdStartPlayingVideo(placementId, info);
            m_Listener?.onInterstitialAdEndPlayingVideo(placementId, info);
            // Show, video start, video end and close all fire at once inside showInterstitialAd
            // here, and a click is never reported. Real ads report these as the viewer watches.
            m_Listener?.onInterstitialAdClose(placementId, info);
        }
    }

    public class ATRewardedVideo
    {
        public static readonly ATRewardedVideo Instance = new ATRewardedVideo();
        ATRewardedVideoListener m_Listener;
        readonly HashSet<string> m_Loaded = new HashSet<string>();
        /// <summary>The player closes each ad before its end, so no reward is given.</summary>
        internal bool playerSkips;

        public void setListener(ATRewardedVideoListener listener) { m_Listener = listener; Debug.Log("[AnyThink] rewarded setListener"); }
        public void loadVideoAd(string placementId)
        {
            Debug.Log("[AnyThink] rewarded load " + placementId);
            m_Loaded.Add(placementId);
            m_Listener?.onRewardedVideoAdLoaded(placementId);
        }
        public bool hasAdReady(string placementId) { return m_Loaded.Contains(placementId); }
        public void showAd(string placementId)
        {
            Debug.Log("[AnyThink] rewarded show " + placementId);
            if (!m_Loaded.Remove(placementId)) { m_Listener?.onRewardedVideoAdPlayFail(placementId, "-1", "no ad loaded"); return; }
            var info = new ATCallbackInfo();
            m_Listener?.onRewardedVideoAdPlayStart(placementId, info);
            // Setting playerSkips makes every shown rewarded ad close without a reward. Otherwise
            // end, reward and close fire in that order, at once.
            if (playerSkips) { m_Listener?.onRewardedVideoAdPlayClosed(placementId, false, info); return; }
            m_Listener?.onRewardedVideoAdPlayEnd(placementId, info);
            m_Listener?.onReward(placementId, info);
            m_Listener?.onRewardedVideoAdPlayClosed(placementId, true, info);
        }
    }

    public class ATBannerAd
    {
        public static readonly ATBannerAd Instance = new ATBannerAd();
        ATBannerAdListener m_Listener;
        readonly HashSet<string> m_Loaded = new HashSet<string>();
        internal readonly HashSet<string> m_Shown = new HashSet<string>();

        public void setListener(ATBannerAdListener listener) { m_Listener = listener; Debug.Log("[AnyThink] banner setListener"); }
        /// <summary>
        /// This stub ignores extra, so size and adaptive settings have no effect.
        /// </summary>
        public void loadBannerAd(string placementId, Dictionary<string, object> extra)
        {
            Debug.Log("[AnyThink] banner load " + placementId);
            m_Loaded.Add(placementId);
            m_Listener?.onAdLoad(placementId);
        }
        public void showBannerAd(string placementId, string position)
        {
            Debug.Log("[AnyThink] banner show " + placementId + " " + position);
            Show(placementId);
        }
        public void showBannerAd(string placementId)
        {
            Debug.Log("[AnyThink] banner reshow " + placementId);
            Show(placementId);
        }
        void Show(string placementId)
        {
            // An impression fires only on the first show after a load or hide. There is never an
            // auto-refresh or close callback here.
            if (m_Loaded.Contains(placementId) && m_Shown.Add(placementId)) m_Listener?.onAdImpress(placementId, new ATCallbackInfo());
        }
        public void hideBannerAd(string placementId) { Debug.Log("[AnyThink] banner hide " + placementId); m_Shown.Remove(placementId); }
        public void cleanBannerAd(string placementId)
        {
            Debug.Log("[AnyThink] banner clean " + placementId);
            m_Shown.Remove(placementId);
            m_Loaded.Remove(placementId);
        }
    }
}
