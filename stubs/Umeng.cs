/*
 * Stand-in for the Umeng analytics SDK (Umeng.Analytics), an analytics service that is not
 * rebuilt here: each call is logged as one line, e.g. "[Umeng] event game_maxlevel levelIndex=3".
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Umeng
{
    public static class Analytics
    {
        public static void StartWithAppKeyAndChannelId(string appKey, string channelId) { Debug.Log("[Umeng] start " + appKey + " " + channelId); }
        public static void Event(string eventId) { Debug.Log("[Umeng] event " + eventId); }
        public static void Event(string eventId, Dictionary<string, string> attributes)
        {
            Debug.Log("[Umeng] event " + eventId + " " + string.Join(" ", attributes.Select(kv => kv.Key + "=" + kv.Value)));
        }
        public static void onPause() { Debug.Log("[Umeng] pause"); }
        public static void onResume() { Debug.Log("[Umeng] resume"); }
        public static void onKillProcess() { Debug.Log("[Umeng] kill process"); }
    }
}
