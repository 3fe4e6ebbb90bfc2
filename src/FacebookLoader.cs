/*
 * Starts the Facebook SDK and keeps this object across scene loads. If the SDK is not yet
 * initialized, Awake calls FB.Init, and the callback activates the app and notifies analytics. If
 * it already is, Awake does this itself, guarded by a static flag.
 */
using UnityEngine;
using Facebook.Unity;

public class FacebookLoader : MonoBehaviour {

    private static bool m_haveActivated = false;

    void Awake() {
        DontDestroyOnLoad(gameObject);
        if(!FB.IsInitialized) {
            GjDebug.Log("Initializing Facebook SDK");
            FB.Init(InitCallback, OnHideUnity);
        }
        else if(!m_haveActivated) {
            FB.ActivateApp();
            m_haveActivated = true;
            GjDebug.Log("Successfully initialized the Facebook SDK");
            GjAnalytics.OnAppStart();
        }
    }

    private void InitCallback ()
    {
        if (FB.IsInitialized) {
            // Signal an app activation App Event
            FB.ActivateApp();
            m_haveActivated = true;
            GjDebug.Log("Successfully initialized the Facebook SDK");
            GjAnalytics.OnAppStart();
        } else {
            GjDebug.Log("Failed to Initialize the Facebook SDK");
        }
    }

    private void OnHideUnity (bool isGameShown)
    {
    }

}
