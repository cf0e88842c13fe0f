/*
 * Keeps itself alive across scene loads and reports the app's pause, resume and quit to Umeng
 * Analytics.
 */
using Umeng;
using UnityEngine;

public class UmengAndroidLifeCycleCallBack : MonoBehaviour
{

    private void Awake() {
        DontDestroyOnLoad(transform.gameObject);
    }

    void OnApplicationPause(bool isPause) {
        if (isPause) {
            Analytics.onPause();
        } else {
            Analytics.onResume();
        }
    }

    void OnApplicationQuit() {
        Analytics.onKillProcess();
    }
}
