using UnityEngine;
using Facebook.Unity;


public class FacebookLoginButton : MonoBehaviour
{
    bool m_showLeaderboardAfter;
    bool m_requestingLeaderboard;

    // Logs in to FB with basic permissions so we can pull their likes list
    public void OnLoginClickShowLeaderboardAfter()
    {
        if (!FB.IsLoggedIn)
        {
            m_showLeaderboardAfter = true;
            GjFacebookManager.Login();
        }
        else
        {
            GetLeaderboard();
        }
    }

    void Update()
    {
        // Checks login has finished then queries leaderboard
        if (m_showLeaderboardAfter && FB.IsLoggedIn == true)
        {
            GetLeaderboard();
            m_showLeaderboardAfter = false;
        }

        // Check if we should be showing leaderboard
        if (m_requestingLeaderboard)
        {
            bool done = (FB.IsLoggedIn &&
            GjFacebookManager.friendScoreInfo.Count > 1 &&
            GjFacebookManager.downloadedFriendPics == true);

            if (done)
            {
                ShowLeaderboard();
                m_requestingLeaderboard = false;
            }
        }
    }

    void GetLeaderboard()
    {
        // Queries leaderboard from FB, then shows the leaderboard on completion
        m_requestingLeaderboard = true;
        GjFacebookManager.GetFriendsScoreList();
    }

    void ShowLeaderboard()
    {
        UIManager.Instance.SetState(GjGuiStateType.leaderboard_popup);
    }

    // Basic log in button method
    public void OnLoginClick()
    {
        if (!FB.IsLoggedIn)
        {
            GjFacebookManager.Login();
        }
    }

    public void OnFriendScoreUpdateClick()
    {
        if (FB.IsLoggedIn)
        {
            GjFacebookManager.GetFriendsScoreList();
        }
    }
}
