/*
 * Static Facebook helper that logs in, posts scores and caches friend scores with profile picture
 * URLs for the UI. A successful read login triggers a score fetch, whose callback rebuilds
 * friendScoreInfo and then requests the pictures for the returned ids; the picture callback fills
 * in URLs and marks the download finished. UI scripts poll friendScoreInfo and
 * downloadedFriendPics rather than receiving callbacks. Score posting checks for publish
 * permission and, when asked to, stashes the score, requests that permission and posts once it is
 * granted.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

public static class GjFacebookManager
{
    /// <summary>
    /// Blocks overlapping fetches; it stays set from the score request until the picture step ends
    /// or a callback ends the chain early.
    /// </summary>
    public static bool isFetchingLeaderboard = false;
    /// <summary>
    /// Reset only when a new score list is parsed, so pollers keep seeing the previous data while
    /// the score request is in flight.
    /// </summary>
    public static bool downloadedFriendPics = false;

    // Static caches for fb friend details
    public static List<FriendScoreInfo> friendScoreInfo = new List<FriendScoreInfo>();

    // Logs in to facebook using read Permissions
    public static void Login()
    {
        // Read permissions; AuthCallback handles the result.
        var perms = new List<string>() {"email", "user_friends"};
        GjDebug.Log("Attempting to login with facebook");
        FB.LogInWithReadPermissions(perms, AuthCallback);
    }

    // Attempts to post a score to facebook.
    // Will check first if the current permissions allow it
    // Setting requestPermission to true will ask for permissions if
    // they don't have the correct ones
    //
    // Only works if the Login callback has returned
    public static void PostScore(int score, bool requestPermission = false)
    {
        // Without initialisation, login, or with requestPermission false and no publish
        // permission, the score is silently dropped.
        if (!FB.IsInitialized)
        {
            GjDebug.Log("Facebook hasn't been initialized yet!");
            return;
        }

        if (!FB.IsLoggedIn)
        {
            GjDebug.Log("Need to ask for read permissions first!");
            return;
        }

        if (PermissionsContains("publish_actions"))
        {
            PostScoreToFB(score.ToString());
        }
        else if (requestPermission)
        {
            GjDebug.Log("Don't have publish permissions, requesting...");
            // Only one score is held; a second request before the permission callback overwrites
            // it.
            m_stashedScore = score;
            LoginWithPublishPerms();
        }
    }

    static int m_stashedScore = 0;

    // Finalisation of PostScore when they have the correct permissions
    static void PostScoreToFB(string score)
    {
        // Have publish permissions, can post straight away
        GjDebug.Log("Have publish permissions...posting");
        var scoreParams = new Dictionary<string, string>();
        scoreParams.Add("score", score);
        // The score goes as a string parameter; OnGraphResult only logs the response.
        FB.API("/me/scores", HttpMethod.POST, OnGraphResult, scoreParams);
    }

    // Logs in with publish perms
    public static void LoginWithPublishPerms()
    {
        var perms = new List<string>() {"publish_actions"};
        GjDebug.Log("Attempting to login with publish permissions");
        FB.LogInWithPublishPermissions(perms, OnPublishPermsCallback);
    }

    // Fetches the friends list via friend ids
    public static void GetFriendsScoreList()
    {
        if (!FB.IsInitialized)
        {
            GjDebug.Log("Facebook hasn't been initialized yet!");
            return;
        }

        if (!FB.IsLoggedIn)
        {
            GjDebug.Log("Need to ask for read permissions first!");
            return;
        }

        if (isFetchingLeaderboard)
        {
            GjDebug.Log("Already fetching leaderboard...wait!");
            return;
        }

        GjDebug.Log("Getting friends score list");
        isFetchingLeaderboard = true;
        // Asks for the app's score list with the score field; each entry is expected to carry a
        // score and a user with name and id.
        FB.API("/" + FB.AppId + "/scores?fields=score",
            HttpMethod.GET,
            OnFriendsScoreResult,
            null);
    }

    // Callback for fetching the scores of friends
    static void OnFriendsScoreResult(IGraphResult result)
    {
        if (result == null)
        {
            isFetchingLeaderboard = false;
            return;
        }

        if (result.Cancelled)
        {
            GjDebug.Log("Friend score operation cancelled: " + result.RawResult);
            isFetchingLeaderboard = false;
        }
        else if (!String.IsNullOrEmpty(result.Error))
        {
            GjDebug.Log("Friend score operation had an error: " + result.Error);
            isFetchingLeaderboard = false;
        }
        else
        {
            GjDebug.Log("The result of the Friend score operation: " + result.RawResult);

            var dict = result.ResultDictionary as Dictionary<string, object>;
            if (dict != null)
            {
                // Cleared only once a new dictionary arrives, so failed fetches keep the last
                // list.
                friendScoreInfo.Clear();

                string allIds = string.Empty;
                var dataArray = dict["data"] as List<object>;
                for (int i = 0; i < dataArray.Count; ++i)
                {
                    var scoreEntry = dataArray[i] as Dictionary<string, object>;
                    var userParsed = scoreEntry["user"] as Dictionary<string, object>;

                    var friendName = (string)userParsed["name"];
                    var friendId = (string)userParsed["id"];
                    // Convert.ToInt32 accepts whichever numeric type the JSON parser boxed.
                    var friendScore = Convert.ToInt32(scoreEntry["score"]);


                    // The player's own entry can raise the local high score: a server score of 900
                    // over a local 700 sets and saves 900. The entry is still added to the list.
                    if (friendId == AccessToken.CurrentAccessToken.UserId)
                    {
                        if (friendScore > GjPlayer.highScore)
                        {
                            GjPlayer.highScore = friendScore;
                            GjGameProgressManager.saveGame.highScore = GjPlayer.highScore;
                        	GjGameProgressManager.SaveProgress();
                        }
                    }

                    GjDebug.Log("PARSED friend score: " + friendId + "," + friendName + "," + friendScore);
                    friendScoreInfo.Add(new FriendScoreInfo(friendId, friendName, friendScore));

                    allIds += friendId;
                    // The comma goes between ids only, so three ids form "a,b,c" with no trailing
                    // comma.
                    if (i < dataArray.Count - 1)
                        allIds += ",";
                }

                GjDebug.Log("Getting friends profile pics of ids = " + allIds);
                downloadedFriendPics = false;
                var dictParams = new Dictionary<string, string>()
                {
                    {"redirect", "0"}
                };
                FB.API("/picture?ids=" + allIds,
                    HttpMethod.GET,
                    OnFriendsPicsResult, dictParams);
            }
            else
            {
                isFetchingLeaderboard = false;
            }
        }
    }

    // On result of fetching profile pics of friends
    static void OnFriendsPicsResult(IGraphResult result)
    {
        if (result == null)
        {
            isFetchingLeaderboard = false;
            return;
        }

        if (result.Cancelled)
        {
            GjDebug.Log("Friend pics operation cancelled: " + result.RawResult);
            isFetchingLeaderboard = false;
        }
        else if (!String.IsNullOrEmpty(result.Error))
        {
            GjDebug.Log("Friend pics operation had an error: " + result.Error);
            isFetchingLeaderboard = false;
        }
        else
        {
            GjDebug.Log("The result of the Friend pics operation: " + result.RawResult);

            var dict = result.ResultDictionary as Dictionary<string, object>;
            if (dict != null)
            {
                // The response is keyed by user id; friends missing from it keep a null
                // profilePicURL. Entries are objects, so they are updated in place in the cached
                // list.
                foreach (FriendScoreInfo info in friendScoreInfo)
                {
                    var id = info.id;
                    object picture;
                    if (!dict.TryGetValue(id, out picture))
                        continue;
                    var userParsed = picture as Dictionary<string, object>;
                    var userData = userParsed["data"] as Dictionary<string, object>;

                    GjDebug.Log("PARSED friend pic URL for id: " + info.id);
                    info.profilePicURL = (string)userData["url"];
                }
            }
            // Set even when the response dictionary is null, so pollers go ahead with whatever
            // URLs are present.
            downloadedFriendPics = true;
            isFetchingLeaderboard = false;
        }
    }

    // Generic callback for graph API results
    static void OnGraphResult(IGraphResult result)
    {
        if (result == null)
            return;

        if (result.Cancelled)
        {
            GjDebug.Log("The operation cancelled: " + result.RawResult);
        }
        else if (!String.IsNullOrEmpty(result.Error))
        {
            GjDebug.Log("The operation had an error: " + result.Error);
        }
        else
        {
            GjDebug.Log("The result of the operation: " + result.RawResult);
        }
    }

    // Generic callback after trying to get read permissions
    static void AuthCallback(ILoginResult result)
    {
        // Success is judged by FB.IsLoggedIn rather than the result, and every other outcome is
        // logged as a cancel.
        if (FB.IsLoggedIn)
        {
            GjDebug.Log("Login successful!");
            // AccessToken class will have session details
            var aToken = AccessToken.CurrentAccessToken;

            // Print current access token's User ID
            GjDebug.Log("UserID: " + aToken.UserId);

            foreach (string perm in aToken.Permissions)
                GjDebug.Log("Permission granted: " + perm);

            // A successful login starts the friend score fetch without any caller asking for it.
            GetFriendsScoreList();

            FB.LogAppEvent("FacebookLogIn");
        }
        else
        {
            GjDebug.Log("User cancelled login");
        }
    }

    // Callback after trying to get publish permissions
    static void OnPublishPermsCallback(ILoginResult result)
    {
        if (result == null)
        {
            GjDebug.Log("Null response");
            return;
        }

        if (result.Cancelled)
        {
            GjDebug.Log("Request for publish permissions cancelled: " + result.RawResult);
        }
        else if (!String.IsNullOrEmpty(result.Error))
        {
            GjDebug.Log("Request for publish permissions had an error: " + result.Error);
        }
        else
        {
            GjDebug.Log("Request for publish permissions result: " + result.RawResult);

            // Checked again because the user can decline publish permission even when the request
            // returns without error.
            if (PermissionsContains("publish_actions"))
            {
                PlayerPrefs.SetInt("HasPublishPermissions", 1);
                PostScoreToFB(m_stashedScore.ToString());
            }
        }
    }

    // Checks if the current access token's permissions field contains search
    public static bool PermissionsContains(string search)
    {
        // Returns true only for an exact match in the current token's permission list.
        if (!FB.IsInitialized)
            return false;

        if (!FB.IsLoggedIn)
            return false;

        if (AccessToken.CurrentAccessToken == null)
            return false;

        foreach (var permission in AccessToken.CurrentAccessToken.Permissions)
        {
            if (permission == search)
                return true;
        }
        return false;
    }

    // Used for populating the leaderboard
    public class FriendScoreInfo
    {
        public string id;
        public string name;
        public int score;
        public string profilePicURL;

        public FriendScoreInfo(string _id,
                               string _name,
                               int _score)
        {
            id = _id;
            name = _name;
            score = _score;
        }
    }
}
