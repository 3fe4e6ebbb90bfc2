/*
 * Drives a login button. While the SDK is uninitialized the button is half transparent and
 * disabled. A press opens the login popup when logged out, or requests friends' scores and opens
 * the leaderboard when logged in.
 */
using UnityEngine;
using Facebook.Unity;

public class FacebookLoginer : MonoBehaviour {

    private UIWidget widget;
    private UIButton button;

    void Awake() {
        widget = GetComponent<UIWidget>();
        button = GetComponent<UIButton>();
    }

    public void Login() {
        if(!FB.IsLoggedIn) {
            UIManager.Instance.SetState(GjGuiStateType.login_popup);
        }
        else
        {
            // Request Friends Score From Friends that have logged in with Facebook
            GjFacebookManager.GetFriendsScoreList();

            UIManager.Instance.SetState(GjGuiStateType.leaderboard_popup);
        }
    }

    void Update() {
        widget.alpha = FB.IsInitialized ? 1 : 0.5f;
			button.enabled = FB.IsInitialized;
    }

}
