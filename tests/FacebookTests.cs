/*
 * Drives the game through its Facebook and analytics paths and checks the menus, permissions,
 * friend scores and logged events that result. Each test launches through TestGame, sometimes over
 * a veteran save. It then clicks buttons or calls GjFacebookManager directly, waits briefly so the
 * asynchronous replies land, and asserts on the menu state, the fetched score list and the events.
 * The helpers read the open menu: Child finds a named object even when it is inactive, Tab reads
 * the labels of one friend row, and Ids flattens the fetched scores to "id:score" strings. Most
 * tests finish by asserting that no errors were logged.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;

public class FacebookTests
{
    /// <summary>
    /// Searches with includeInactive set to true, so hidden objects can be found and their
    /// activeSelf checked; First throws when no object has the name, which fails the test.
    /// </summary>
    static GameObject Child(string name)
    {
        return TestGame.OpenMenu.GetComponentsInChildren<Transform>(true).First(t => t.name == name).gameObject;
    }

    static string[] Tab(GameObject tab)
    {
        // Label order is name, score, rank, which is the order of every expected array below; a
        // row missing one of these children makes Find return null and GetComponent throw.
        return new[] { "Label_Name", "Label_Score", "Label_Rank" }.Select(n => tab.transform.Find(n).GetComponent<UILabel>().text).ToArray();
    }

    static List<string> Ids()
    {
        // Keeps the order of friendScoreInfo, so equality asserts on this list also check the sort
        // order.
        return GjFacebookManager.friendScoreInfo.Select(f => f.id + ":" + f.score).ToList();
    }

    // Dies in the run, quits the save-me popup and waits for the death results.
    static void DieAndQuit()
    {
        TestGame.Run("K");
        // WaitUntil returns false when it gives up, so asserting it makes sure the popup is really
        // open before its quit button is clicked.
        Assert.True(TestGame.WaitUntil(() => TestGame.Menu == GjGuiStateType.save_me_popup));
        TestGame.Run("click OnQuitClick");
        Assert.True(TestGame.WaitUntil(() => TestGame.Menu == GjGuiStateType.deathResults_menu));
    }

    [Fact]
    public void TheSdkStartsOnceSoTheSessionsRunCountGoesOnAfterAReturnToTheMenu()
    {
        // as a new process has it
        typeof(FacebookLoader).GetField("m_haveActivated", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        // Clearing the private static flag makes this launch activate the SDK again, as the first
        // launch of a process would.
        TestGame.LaunchWithSave(TestGame.Veteran(0));
        Assert.True(FB.IsInitialized);
        TestGame.StartRun();
        DieAndQuit();
        // The second quit click is made on the death results and leads back to the main menu, so
        // the second run starts after a return to the menu.
        TestGame.Run("click OnQuitClick");
        Commands.Wait(0.5f);
        TestGame.StartRun();
        // The second run reporting numRuns 2 rather than 1 shows that the run count carried over
        // the return to the menu.
        Assert.Equal(new[] { 1, 2 }, Analytics.events.Where(e => e.Key == "RunStart").Select(e => (int)e.Value["numRuns"]));
        TestGame.NoErrors();
    }

    [Fact]
    public void LoggingInFromTheLoginPopupShowsTheFriendsLeaderboardInOrder()
    {
        TestGame.Launch();
        // While logged out, the Facebook button opens the login popup instead of the leaderboard.
        TestGame.Run("click Login Button_Facebook");
        Assert.Equal(GjGuiStateType.login_popup, TestGame.Menu);
        // This login variant opens the leaderboard once the login finishes.
        TestGame.Run("click OnLoginClickShowLeaderboardAfter");
        Commands.Wait(0.2f);
        Assert.Equal(GjGuiStateType.leaderboard_popup, TestGame.Menu);
        // The login asks for exactly these two read permissions and no publish permission.
        Assert.Equal(new[] { "email", "user_friends" }, AccessToken.CurrentAccessToken.Permissions);
        // Flattened rows of name, score and rank: the scores 60, 35 and 12 get ranks 1 to 3,
        // highest first.
        string[] shown = { "Chloe Park", "60", "1", "Ben Ortiz", "35", "2", "Alice Reed", "12", "3" };
        // Without includeInactive, only active rows are read, so a leftover hidden row would not
        // be counted.
        Assert.Equal(shown, TestGame.OpenMenu.GetComponentsInChildren<GjFriendConfigurer>().SelectMany(c => Tab(c.gameObject)));
        // enabled again, the grid shows each friend once
        Child("Grid").SetActive(false);
        Child("Grid").SetActive(true);
        Commands.Wait(0.2f);
        Assert.Equal(shown, TestGame.OpenMenu.GetComponentsInChildren<GjFriendConfigurer>().SelectMany(c => Tab(c.gameObject)));
        TestGame.NoErrors();
    }

    [Fact]
    public void AfterALoginTheLeaderboardClosesToTheMainMenuAndTheDeathResultsLogInInPlace()
    {
        TestGame.Launch();
        TestGame.Run("click Login Button_Facebook");
        TestGame.Run("click OnLoginClickShowLeaderboardAfter");
        Commands.Wait(0.2f);
        Assert.Equal(GjGuiStateType.leaderboard_popup, TestGame.Menu);
        // A leaderboard opened from the login flow closes to the main menu, not back to the login
        // popup.
        TestGame.Run("click OnStateChange Button_Close");
        Assert.Equal(GjGuiStateType.main_menu, TestGame.Menu);
        TestGame.StartRun();
        Assert.Equal(GjGameManager.GjGameState.eStateRun, TestGame.State);

        // The second half relaunches over a veteran save with high score 20 and logs in from the
        // death results instead.
        TestGame.LaunchWithSave(TestGame.Veteran(0, 20));
        TestGame.StartRun();
        DieAndQuit();
        TestGame.Run("click OnLoginClick Button_Facebook");
        Commands.Wait(0.2f);
        Assert.Equal(GjGuiStateType.deathResults_menu, TestGame.Menu);
        // With high score 20, the friend tab shows the friend at 35, the one just above it.
        Assert.Equal(new[] { "Ben Ortiz", "35", "2" }, Tab(Child("Tab_Friend")));
        // Retrying after the in-place login still starts a normal run with the in-game menu.
        TestGame.Run("click OnRetryClick");
        Assert.True(TestGame.WaitUntil(() => TestGame.State == GjGameManager.GjGameState.eStateRun));
        Assert.Equal(GjGuiStateType.ingame, TestGame.Menu);
        TestGame.NoErrors();
    }

    [Fact]
    public void LoggedInTheButtonRefetchesTheScoresWithPicturesAndAHigherOwnScoreIsKept()
    {
        TestGame.LaunchWithSave(TestGame.Veteran(0, 50));
        GjFacebookManager.Login();
        // Passing true asks for the publish permission, which Login alone does not grant, so the
        // 80 reaches the graph.
        GjFacebookManager.PostScore(80, true);
        Commands.Wait(0.2f);
        // Posting to the graph alone leaves the local high score at the saved 50.
        Assert.Equal(50, GjPlayer.highScore);
        // When logged in, the same button refetches the scores and opens the leaderboard directly,
        // without the login popup.
        TestGame.Run("click Login Button_Facebook");
        Commands.Wait(0.2f);
        Assert.Equal(GjGuiStateType.leaderboard_popup, TestGame.Menu);
        // The player's own entry, id 9001 at 80, sorts ahead of the three friends.
        Assert.Equal(new[] { "9001:80", "9004:60", "9003:35", "9002:12" }, Ids());
        // Each entry's picture URL is built from its own id.
        Assert.All(GjFacebookManager.friendScoreInfo, f => Assert.Equal("https://graph.invalid/" + f.id + "/picture", f.profilePicURL));
        // The player's own row is labelled "You" and, with 80, ranks first.
        Assert.Equal(new[] { "You", "80", "1" }, Tab(TestGame.OpenMenu.GetComponentsInChildren<GjFriendConfigurer>().First().gameObject));
        // Because the fetched own score of 80 is higher than the local 50, it replaces the local
        // high score; the relaunch that keeps data shows it was saved.
        Assert.Equal(80, GjPlayer.highScore);
        TestGame.Launch(keepData: true);
        Assert.Equal(80, GjPlayer.highScore);
        TestGame.NoErrors();
    }

    [Fact]
    public void ASecondFetchWhileOneRunsIsRefused()
    {
        TestGame.Launch();
        GjFacebookManager.Login();
        // With the publish permission already granted, PostScore(99) posts without asking.
        GjFacebookManager.LoginWithPublishPerms();
        Commands.Wait(0.2f);
        GjFacebookManager.GetFriendsScoreList();
        GjFacebookManager.PostScore(99);
        // The first fetch is still running, so this one is refused; after the wait the list comes
        // from the first fetch, which started before the post.
        GjFacebookManager.GetFriendsScoreList();
        Commands.Wait(0.2f);
        Assert.DoesNotContain("9001:99", Ids());
        // Once the first fetch has finished, a new one is accepted and sees the 99.
        GjFacebookManager.GetFriendsScoreList();
        Commands.Wait(0.2f);
        Assert.Contains("9001:99", Ids());
    }

    [Theory]
    [InlineData(false, false, false, false)]
    [InlineData(true, false, false, false)]
    [InlineData(true, false, true, true)]
    [InlineData(true, true, false, true)]
    public void PostScorePostsWithThePublishPermissionOrAsksForItWhenTold(bool loggedIn, bool publish, bool request, bool posted)
    {
        TestGame.Launch();
        if (loggedIn)
        {
            GjFacebookManager.Login();
        }
        if (publish)
        {
            GjFacebookManager.LoginWithPublishPerms();
        }
        Commands.Wait(0.2f);
        GjFacebookManager.PostScore(77, request);
        Commands.Wait(0.2f);
        // The publish permission exists only after a login together with either an earlier grant
        // or a request.
        Assert.Equal(loggedIn && (publish || request), GjFacebookManager.PermissionsContains("publish_actions"));
        // Logs in again so that the fetch below also works in the logged-out row.
        GjFacebookManager.Login();
        GjFacebookManager.GetFriendsScoreList();
        Commands.Wait(0.2f);
        Assert.Equal(posted, Ids().Contains("9001:77"));
        // The preference becomes 1 in every row that granted or requested the publish permission.
        Assert.Equal(publish || request ? 1 : 0, PlayerPrefs.GetInt("HasPublishPermissions"));
    }

    [Fact]
    public void WithoutPublishPermissionTheHighScoreBadgeOffersAPostThatAsksForItAndPosts()
    {
        TestGame.LaunchWithSave(TestGame.Veteran(0));
        GjFacebookManager.Login();
        // God mode keeps the player alive until the run reaches a level score of 1, giving a new
        // high score over the save.
        GjGameManager.GodMode = true;
        TestGame.StartRun();
        Assert.True(TestGame.WaitUntil(() => GjPlayer.levelScore == 1));
        // Turned off again before DieAndQuit, so that the kill command can end the run.
        GjGameManager.GodMode = false;
        DieAndQuit();
        // Without the publish permission, the high-score badge shows a post button instead of the
        // new-high-score label.
        Assert.True(Child("Badge_HighScore").activeSelf);
        Assert.True(Child("Button_PostScore").activeSelf);
        Assert.False(Child("Label_NewHighScore").activeSelf);
        // The click asks for the permission and posts; the button then gives way to the label, and
        // the preference records the grant.
        TestGame.Run("click OnScorePostClick");
        Assert.False(Child("Button_PostScore").activeSelf);
        Assert.True(Child("Label_NewHighScore").activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("HasPublishPermissions"));
        GjFacebookManager.GetFriendsScoreList();
        Commands.Wait(0.2f);
        // The score of 1 now appears under the player's own id.
        Assert.Contains("9001:1", Ids());
        TestGame.NoErrors();
    }

    [Fact]
    public void LoggedInTheDeathResultsShowTheClosestFriendAndQuittingPostsTheScore()
    {
        TestGame.LaunchWithSave(TestGame.Veteran(0, 20));
        GjFacebookManager.Login();
        GjFacebookManager.LoginWithPublishPerms();
        TestGame.StartRun();
        DieAndQuit();
        // Logged in with scores fetched, neither the not-logged-in tab nor the update-scores tab
        // is shown.
        Assert.False(Child("Tab_NotLoggedIn").activeSelf);
        Assert.False(Child("Tab_UpdateFriendScores").activeSelf);
        Assert.Equal(new[] { "Ben Ortiz", "35", "2" }, Tab(Child("Tab_Friend")));
        // Quitting from the death results posts the high score of 20, which the refetch below
        // finds.
        TestGame.Run("click OnQuitClick");
        GjFacebookManager.GetFriendsScoreList();
        Commands.Wait(0.2f);
        Assert.Contains("9001:20", Ids());
        TestGame.NoErrors();
    }

    // The player's own score is on the graph too and is never the friend shown.
    [Theory]
    [InlineData(5, "Alice Reed")]
    [InlineData(20, "Ben Ortiz")]
    [InlineData(35, "Chloe Park")]
    [InlineData(70, "Chloe Park")]
    public void TheFriendTabShowsTheFriendJustAboveTheHighScoreElseTheOneAtOrBelow(int highScore, string friend)
    {
        TestGame.LaunchWithSave(TestGame.Veteran(0, highScore));
        GjFacebookManager.Login();
        // Posting first puts the player's own entry on the graph, so the selection must skip it.
        GjFacebookManager.PostScore(highScore, true);
        Commands.Wait(0.2f);
        GjFacebookManager.GetFriendsScoreList();
        Commands.Wait(0.2f);
        // Sets the death results state directly, so the friend tab is built without playing a run.
        UIManager.Instance.SetState(GjGuiStateType.deathResults_menu);
        Commands.Wait(0.2f);
        // With friends at 12, 35 and 60: a high score of 5 shows 12 and 20 shows 35; 35 ties a
        // friend, so 60, the one above, is shown; 70 has no one above, so 60, the one at or below,
        // is shown.
        Assert.Equal(friend, Tab(Child("Tab_Friend"))[0]);
    }

    [Fact]
    public void TheRunsEventsReachBothAnalyticsServicesWithTheirProperties()
    {
        TestGame.Launch();
        GjGameManager.GodMode = true;
        TestGame.StartRun();
        // Feeds jump, duck and swipe inputs until the onboarding event appears; the bound of 100
        // rounds keeps a stuck tutorial from looping forever.
        for (int i = 0; i < 100 && !Analytics.events.Any(e => e.Key == "OnboardingCompleted"); i++)
        {
            TestGame.Run("finger Button_Jump");
            TestGame.Run("finger Button_Duck");
            TestGame.Run("swipe up");
        }
        GjGameManager.GodMode = false;
        TestGame.Run("K");
        Assert.True(TestGame.WaitUntil(() => TestGame.Menu == GjGuiStateType.save_me_popup));
        // Continuing through the ad revives the player, and the wait ensures the run is live again
        // before the second death.
        TestGame.Run("click OnContinueAdsClick");
        Assert.True(TestGame.WaitUntil(() => TestGame.State == GjGameManager.GjGameState.eStateRun && !GjPlayerController.instance.IsPlayerDead()));
        DieAndQuit();

        // Two deaths give two Death events around a single SaveMe; the three TutorialCompleted
        // events come before OnboardingCompleted.
        string[] names = { "RunStart", "TutorialCompleted", "TutorialCompleted", "TutorialCompleted", "OnboardingCompleted", "Death", "SaveMe", "Death", "Results", "HighScore" };
        Assert.Equal(names, FB.LoggedEvents.Select(e => e.name));
        // Both services must get the same names and parameters in the same order, compared as
        // concatenated strings.
        Assert.Equal(FB.LoggedEvents.Select(e => e.name + string.Join(",", e.parameters)), Analytics.events.Select(e => e.Key + string.Join(",", e.Value)));
        // Index 3 is the third TutorialCompleted event.
        Assert.Equal("aberration", FB.LoggedEvents[3].parameters["tutorialType"]);
        int section = GjGameProgressManager.CurrentLevel.CurrentSectionNumber;
        // The two Death events differ only in their last value, 1 for the first death and 2 for
        // the second.
        Assert.Equal(new object[] { 1, section, 1 }, FB.LoggedEvents[5].parameters.Values);
        Assert.Equal(new object[] { 1, section, 2 }, FB.LoggedEvents[7].parameters.Values);
        Assert.Equal(new object[] { true, 1, 0 }, FB.LoggedEvents[6].parameters.Values);
        Assert.Equal(new object[] { 3, 3, 1, 1 }, FB.LoggedEvents[9].parameters.Values);
        TestGame.NoErrors();
    }

    [Fact]
    public void AHeadStartPurchaseReachesBothAnalyticsServices()
    {
        TestGame.LaunchWithSave(TestGame.Veteran(1300, 20));
        TestGame.Run("click OnBuyHeadStartClick");
        // The values are the pills before buying (1300), the head start cost for a high score of
        // 20 (1250) and the high score (20).
        Assert.Equal(new object[] { 1300, 1250, 20 }, FB.LoggedEvents.Single(e => e.name == "HeadStartPurchase").parameters.Values);
        Assert.Equal(new object[] { 1300, 1250, 20 }, Analytics.events.Single(e => e.Key == "HeadStartPurchase").Value.Values);
    }
}
