/*
 * Death screen that shows one of three tabs depending on Facebook state and, when friend scores
 * are available, picks one friend to compare against. Not logged in shows the login tab, logged in
 * without score data shows the update tab, and logged in with data shows the friend tab. Update
 * keeps polling the shared GjFacebookManager state until friend data arrives, then switches to the
 * friend tab once. The retry and quit buttons post the high score before changing state.
 */
using Facebook.Unity;
using System.Collections.Generic;
using UnityEngine;

// Screen that pops up on death
public class GUIScreenDeathResults : GUIScreenBase
{
    [SerializeField]
    GjFriendConfigurer  m_friendTab;
    [SerializeField]
    GameObject          m_notLoggedInTab;
    [SerializeField]
    GameObject          m_updateFriendScoresTab;
    

    bool shouldCheckForLogin;

    void Awake()
    {
        // Awake runs once per instance, so the sound only plays the first time this screen object
        // is created after a high-score run.
        if (GjAnalytics.hasHighScoreThisRun)
            GetComponent<AudioSource>().Play();
    }

    void OnEnable()
    {
        bool loggedIn     = FB.IsLoggedIn;
        bool fetchedFBPic = GjFacebookManager.friendScoreInfo.Count > 1 &&
            GjFacebookManager.downloadedFriendPics == true;

        // If not logged in do not show friend scores
        shouldCheckForLogin = !loggedIn || (loggedIn && !fetchedFBPic);

        m_notLoggedInTab.SetActive(!loggedIn);
        // Exactly one of the three tabs is active for any combination of the two flags.
        m_friendTab.gameObject.SetActive(loggedIn && fetchedFBPic);
        m_updateFriendScoresTab.SetActive(loggedIn && !fetchedFBPic);

        if (loggedIn && fetchedFBPic)
        {
            ConfigureClosestFriend();
        }
    }

    void Update()
    {
        if (shouldCheckForLogin)
        {
            bool loggedIn = FB.IsLoggedIn;
            bool fetchedFBPic = GjFacebookManager.friendScoreInfo.Count > 1 &&
                GjFacebookManager.downloadedFriendPics == true;

            bool shouldBeShowingFriendScores = FB.IsLoggedIn && fetchedFBPic;

            // Polling stops as soon as the friend tab is shown, so the friend tab is configured
            // once and not refreshed on later frames.
            shouldCheckForLogin = !shouldBeShowingFriendScores;

            if (shouldBeShowingFriendScores)
            {
                m_notLoggedInTab.SetActive(false);
                m_friendTab.gameObject.SetActive(true);
                m_updateFriendScoresTab.SetActive(false);
                ConfigureClosestFriend();
            }
        }
    }

    void ConfigureClosestFriend()
    {
        // Both indices stay -1 when no other friend matches; own entry is skipped because the
        // score list includes the player.
        int closestFriendHighIndex = -1;
        int closestFriendLowIndex = -1;

        List<GjFacebookManager.FriendScoreInfo> friendScoreList = GjFacebookManager.friendScoreInfo;
        int myScore                                             = GjPlayer.highScore;
        bool improvedScore                                      = GjAnalytics.hasHighScoreThisRun;

        for (int i = 0; i < friendScoreList.Count; ++i)
        {
            GjFacebookManager.FriendScoreInfo info = friendScoreList[i];
            // If it's this is our id, skip this one
            if (info.id == AccessToken.CurrentAccessToken.UserId)
                continue;

            // Look for a low index friend
            if (info.score <= myScore)
            {
                if (closestFriendLowIndex == -1)
                {
                    // Keeps the first entry, in list order, whose score is at or below the
                    // player's.
                    closestFriendLowIndex = i;
                }
            }

            // Look for a higher index friend
            if (info.score > myScore)
            {
                // Overwritten on every match, so this ends as the last entry, in list order, whose
                // score beats the player's. Example: scores 500, 300, 200, 100 and a high score of
                // 250 give high index 1 (300) and low index 2 (200).
                closestFriendHighIndex = i;
            }
        }

        // Prefer a friend that beat our score, else one we equalled or beat
        int bestIndex = -1;
        // With the example above, index 1 wins, so the tab shows the friend on 300; with a high
        // score of 600 no one beats it and index 0 (500) is shown.
        if (closestFriendHighIndex != -1)
        {
            bestIndex = closestFriendHighIndex;
        }
        else if (closestFriendLowIndex != -1)
        {
            bestIndex = closestFriendLowIndex;
        }

        if (bestIndex != -1)
        {
            GjFacebookManager.FriendScoreInfo info = friendScoreList[bestIndex];
            m_friendTab.Configure(info.name, info.score.ToString(), info.profilePicURL, bestIndex + 1, bestIndex + 1);
            m_friendTab.Refresh();
        }


    }

    public void OnRetryClick()
    {
    	GjGameManager.Instance.DoReset();

        GjDebug.Log("Posting high score to facebook...");
        // No permission is requested here, so the score is only posted if publish permission was
        // already granted.
        GjFacebookManager.PostScore(GjPlayer.highScore);

        GjAnalytics.OnRestart();

        UIManager.Instance.SetState(GjGuiStateType.ingame);
    }


    public void OnQuitClick()
    {
        // The state is switched to the main menu before the scene load, so the menu screen is
        // selected when the new scene starts.
        UIManager.Instance.SetState(GjGuiStateType.main_menu);

        GjDebug.Log("Posting high score to facebook...");
        GjFacebookManager.PostScore(GjPlayer.highScore);

        Application.LoadLevel("MainMenu");
    }
}
