/*
 * Drives the game through TestGame commands and checks what follows a player death: the save-me
 * popup and its costs, retries, the death results, pausing, restarting a section and reaching the
 * level end. Each fact first launches the game, mostly from a veteran save, then calls StartRun,
 * which needs a launched game since it taps to run and waits for a game manager; the other helpers
 * assume a run is already under way. A fact kills the player with the debug key, or by switching
 * god mode off, and then asserts on the open menu, the game state, coin and save-me counters,
 * analytics events and label texts. The GodMode and InfiniteRetries flags and the save-me counters
 * are static or shared game state that tests write directly to reach a case without playing up to
 * it.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;

public class DeathTests
{
    static GjPlayerController Players
    {
        get { return GjPlayerController.instance; }
    }

    // Taps to run, in god mode so that only the debug key kills, and runs for a while.
    static void StartRun()
    {
        GjGameManager.GodMode = true;
        TestGame.Run("click OnTapToRunClick");
        Assert.True(TestGame.WaitUntil(() => GjGameManager.Instance != null && TestGame.State == GjGameManager.GjGameState.eStateRun));
        Commands.Wait(1.5f);
    }

    // The debug key K kills the player; returns the game time of the death.
    static float Die()
    {
        TestGame.Run("K");
        // Time.time is read at once after the key, so callers can measure how long the game takes
        // to react, as the first fact does for the popup.
        return Time.time;
    }

    static void DieToTheSaveMe()
    {
        Die();
        // WaitUntil gives a bool, and wrapping it in Assert.True makes a wait that runs out fail
        // the test.
        Assert.True(TestGame.WaitUntil(() => TestGame.Menu == GjGuiStateType.save_me_popup));
    }

    // Dies and quits the save-me popup to the death results.
    static void DieAndQuitToTheResults()
    {
        DieToTheSaveMe();
        TestGame.Run("click OnQuitClick");
        // The menu is checked right after the click with no wait, so quitting the popup has to
        // switch to the results at once.
        Assert.Equal(GjGuiStateType.deathResults_menu, TestGame.Menu);
    }

    // A veteran's run in god mode, up to the given section.
    static GjLevel RunToSection(int section, float seconds)
    {
        TestGame.LaunchWithSave(TestGame.Veteran(0));
        StartRun();
        GjLevel level = GjGameProgressManager.CurrentLevel;
        // The level is captured before the wait so the condition polls that same object; seconds
        // limits the wait.
        Assert.True(TestGame.WaitUntil(() => level.CurrentSectionNumber == section, seconds));
        return level;
    }

    // Pauses and reads the distance run in the section from the pause screen.
    static int PauseAndReadTheDistanceRun()
    {
        TestGame.Run("click OnPauseButtonClick");
        // The label reads as run / length, and only the number before " / " is parsed: "37 / 250"
        // gives 37.
        return int.Parse(TestGame.LabelText("Label_Distance").Split(" / ")[0]);
    }

    static void BackInTheMainMenu()
    {
        // The main menu is not enough on its own; the game manager must also be gone before errors
        // are checked.
        Assert.True(TestGame.WaitUntil(() => TestGame.Menu == GjGuiStateType.main_menu && GjGameManager.Instance == null));
        TestGame.NoErrors();
    }

    static void Resume()
    {
        // The player stays dead while the resume prompt shows, so a live player marks the actual
        // return to the run.
        Assert.True(TestGame.WaitUntil(() => TestGame.State == GjGameManager.GjGameState.eStateRun && !Players.IsPlayerDead()));
    }

    [Fact]
    public void SaveMeOpensAfterADeathAndPillsContinueTheRunWithTheSpeedBomb()
    {
        // Starting with 150, paying the first cost of 10 leaves 140 in levelCoins, and after that
        // save-me the next cost is 30.
        TestGame.LaunchWithSave(TestGame.Veteran(150));
        StartRun();
        float died = Die();
        Assert.True(TestGame.WaitUntil(() => TestGame.Menu == GjGuiStateType.save_me_popup));
        // The popup must open between 1.7 s and 1.8 s of game time after the death.
        Assert.InRange(Time.time - died, 1.7f, 1.8f);
        Assert.Equal("10", TestGame.LabelText("Label_Cost"));

        TestGame.Run("click OnContinueClick");
        Assert.Equal(140, GjPlayer.levelCoins);
        Assert.True(GjResumePrompter.isPrompting);
        Assert.True(Players.IsPlayerDead());
        Resume();
        Assert.True(GjGameManager.Instance.powerUps.IsSet(PowerUpFlags.speed_bomb));
        Assert.Equal(1, Players.saveMesUsed);
        Assert.Equal(30, GjGameManager.Instance.saveMeCost);
        Assert.Contains(Analytics.events, e => e.Key == "SaveMe" && !(bool)e.Value["ads"] && (int)e.Value["numSaveMeCurrency"] == 1);
        TestGame.NoErrors();
    }

    [Fact]
    public void SaveMeCostGrowsWithThePillsSaveMesUsedAndStaysAtTheLast()
    {
        TestGame.Launch();
        StartRun();
        // The cost is looked up from pillsSaveMesUsed: 0 gives 10, 1 gives 30, 2 gives 100, and 3
        // and 4 stay at 100.
        int[] costs = { 10, 30, 100, 100, 100 };
        for (int used = 0; used < costs.Length; used++)
        {
            Players.pillsSaveMesUsed = used;
            Assert.Equal(costs[used], GjGameManager.Instance.saveMeCost);
        }
    }

    [Fact]
    public void TooFewPillsGreyTheContinueAndItsClickChangesNothing()
    {
        // 5 is below the first cost of 10, so the pills button is disabled and tinted grey,
        // checked here on the red channel only.
        TestGame.LaunchWithSave(TestGame.Veteran(5));
        StartRun();
        DieToTheSaveMe();
        GameObject button = TestGame.OpenMenu.transform.Find("Button_ContinuePills").gameObject;
        Assert.False(button.GetComponent<UIButton>().enabled);
        Assert.Equal(Color.grey.r, button.GetComponent<UISprite>().color.r);

        TestGame.Run("click OnContinueClick");
        // The four-second wait makes sure the click does nothing even later: the coins stay at 5
        // and the popup stays open.
        Commands.Wait(4f);
        Assert.Equal(5, GjPlayer.levelCoins);
        Assert.Equal(GjGuiStateType.save_me_popup, TestGame.Menu);
    }

    [Fact]
    public void UnfinishedTutorialsOfferAFreeRetryThatDoesNotCountTheSection()
    {
        // A launch without a save runs with the tutorials unfinished, so the popup shows Retry in
        // place of the pills button and section progress is blocked.
        TestGame.Launch();
        StartRun();
        TestGame.Run("Up");
        DieToTheSaveMe();
        Assert.True(TestGame.OpenMenu.transform.Find("Button_Retry").gameObject.activeSelf);
        Assert.False(TestGame.OpenMenu.transform.Find("Button_ContinuePills").gameObject.activeSelf);
        Assert.False(GjPlayer.CanProgressToNexSection);

        TestGame.Run("click OnRetryClick");
        Resume();
        Assert.Equal(0, Players.saveMesUsed);
        // The section reached next has ID 1, so the retried section did not move progress on, and
        // the retry did not count as a save-me.
        Assert.Equal(1, GjGameProgressManager.CurrentLevel.AdvanceSection().sectionID);
    }

    [Fact]
    public void AFinishedAdContinuesWithoutPills()
    {
        TestGame.LaunchWithSave(TestGame.Veteran(0));
        StartRun();
        DieToTheSaveMe();
        TestGame.Run("click OnContinueAdsClick");
        Resume();
        Assert.Equal(0, GjPlayer.levelCoins);
        Assert.Equal(1, Players.saveMesUsed);
        // An ad continue counts in saveMesUsed but not in pillsSaveMesUsed, so the two counters
        // can differ and only the second drives the pills cost.
        Assert.Equal(0, Players.pillsSaveMesUsed);
    }

    [Fact]
    public void QuitOrTheLastLifeGoesToGameOverUnlessRetriesAreInfinite()
    {
        // Three launches cover three cases: quitting the popup ends in game over, reaching the
        // session's save-me limit skips the popup straight to results, and infinite retries bring
        // the popup back even at the limit.
        TestGame.LaunchWithSave(TestGame.Veteran(100));
        StartRun();
        DieAndQuitToTheResults();
        Assert.Equal(GjGameManager.GjGameState.eStateGameOver, TestGame.State);

        TestGame.LaunchWithSave(TestGame.Veteran(100));
        StartRun();
        Players.saveMesUsed = GjGameManager.Instance.maxSaveMesPerSession;
        Die();
        Assert.True(TestGame.WaitUntil(() => TestGame.Menu == GjGuiStateType.deathResults_menu));

        TestGame.LaunchWithSave(TestGame.Veteran(100));
        StartRun();
        GjGameManager.InfiniteRetries = true;
        Players.saveMesUsed = GjGameManager.Instance.maxSaveMesPerSession;
        DieToTheSaveMe();
    }

    [Fact]
    public void DeathResultsShowTheRunAndRetryStartsARunThatCatchesDeathsAgain()
    {
        TestGame.LaunchWithSave(TestGame.Veteran(0, 30));
        StartRun();
        // The score is set directly, so the results label must show exactly 21 and the Results
        // event must carry it.
        GjPlayer.levelScore = 21;
        Players.saveMesUsed = GjGameManager.Instance.maxSaveMesPerSession;
        Die();
        Assert.True(TestGame.WaitUntil(() => TestGame.Menu == GjGuiStateType.deathResults_menu));
        Assert.Equal("21", TestGame.OpenMenu.transform.Find("Label_Score").GetComponent<UILabel>().text);
        Assert.Equal("GREAT RUN!", TestGame.LabelText("Label_Quip"));
        Assert.True(TestGame.OpenMenu.transform.Find("Tab_NotLoggedIn").gameObject.activeSelf);
        Assert.Contains(Analytics.events, e => e.Key == "Results" && (int)e.Value["score"] == 21);

        // Retry must start a fresh run: the run count goes up by one and saveMesUsed is back at 0,
        // so the next death offers the save-me again.
        int runs = GjAnalytics.totalRuns;
        TestGame.Run("click OnRetryClick");
        Resume();
        Assert.Equal(GjGuiStateType.ingame, TestGame.Menu);
        Assert.Equal(runs + 1, GjAnalytics.totalRuns);
        Assert.Equal(0, Players.saveMesUsed);
        DieToTheSaveMe();

        // The first quit leaves the popup for the results, the second leaves the results for the
        // main menu.
        TestGame.Run("click OnQuitClick");
        TestGame.Run("click OnQuitClick");
        BackInTheMainMenu();
    }

    [Fact]
    public void RetryAfterQuittingTheSaveMeReturnsToTheRunAndTheNextDeathOpensTheSaveMe()
    {
        TestGame.LaunchWithSave(TestGame.Veteran(0));
        StartRun();
        DieAndQuitToTheResults();
        TestGame.Run("click OnRetryClick");
        Resume();
        Assert.Equal(GjGuiStateType.ingame, TestGame.Menu);
        // Three seconds alive after the retry show that nothing left from the earlier death kills
        // the player again.
        Commands.Wait(3f);
        Assert.False(Players.IsPlayerDead());
        DieToTheSaveMe();
        TestGame.NoErrors();
    }

    [Fact]
    public void WithInfiniteRetriesTheLivesStayHiddenPastTheLastSaveMe()
    {
        TestGame.LaunchWithSave(TestGame.Veteran(0));
        StartRun();
        GjGameManager.InfiniteRetries = true;
        // One past the limit: the lives counter still holds exactly maxSaveMesPerSession children,
        // and every one must be hidden.
        Players.saveMesUsed = GjGameManager.Instance.maxSaveMesPerSession + 1;
        DieToTheSaveMe();
        Transform lives = TestGame.OpenMenu.GetComponentInChildren<GjLivesCounter>().transform;
        Assert.Equal(GjGameManager.Instance.maxSaveMesPerSession, lives.childCount);
        Assert.All(Enumerable.Range(0, lives.childCount), i => Assert.False(lives.GetChild(i).gameObject.activeSelf));
        TestGame.NoErrors();
    }

    [Fact]
    public void RestartInALaterSectionRewindsToThatSectionsStart()
    {
        // Section 3 must be reached within 40 s; after the restart an obstacle must lie ahead of
        // the player, the distance must read 0 to 100, and section 4 must follow within 20 s of
        // resuming.
        GjLevel level = RunToSection(3, 40f);
        Commands.Wait(3f);
        TestGame.Run("click OnPauseButtonClick");
        TestGame.Run("click OnRestartClick");
        Assert.True(TestGame.WaitUntil(() => !GjGameManager.Instance.isPaused));
        float x = Players.playerWhite.transform.position.x;
        Assert.Contains(Object.FindObjectsOfType<GjObstacle>(), o => o.transform.position.x > x);
        Assert.InRange(PauseAndReadTheDistanceRun(), 0, 100);
        TestGame.Run("click OnResumeClick");
        Assert.True(TestGame.WaitUntil(() => level.CurrentSectionNumber == 4, 20f));
        TestGame.NoErrors();
    }

    [Fact]
    public void PauseInTheSectionLoadedFromAFileCountsFromThatSectionsStart()
    {
        GjLevel level = RunToSection(7, 60f);
        // Section 7 names an obstacles file, and the distance read there must fall between 1 and
        // the level length.
        Assert.False(string.IsNullOrEmpty(level.GetCurrentSection().obstaclesFile));
        Commands.Wait(2f);
        Assert.InRange(PauseAndReadTheDistanceRun(), 1, (int)level.length);
        TestGame.NoErrors();
    }

    [Fact]
    public void PauseStopsTimeShowsTheDistanceAndResumesAfterTheCountdown()
    {
        TestGame.LaunchWithSave(TestGame.Veteran(0));
        StartRun();
        Commands.Wait(1f);
        TestGame.Run("click OnPauseButtonClick");
        Assert.Equal(GjGuiStateType.pause_menu, TestGame.Menu);
        Assert.Equal(0f, Time.timeScale);
        GjLevel level = GjGameProgressManager.CurrentLevel;
        // The run is measured from the section's start marker; the label may lag it by up to 30
        // units but never exceed it.
        float run = Players.playerWhite.transform.position.x - level.currentSectionStartMarker.transform.position.x;
        string[] shown = TestGame.LabelText("Label_Distance").Split(" / ");
        Assert.InRange(int.Parse(shown[0]), run - 30f, run);
        Assert.Equal((int)level.length, int.Parse(shown[1]));
        // The level length shown must be longer than the span between the current section's start
        // and end markers.
        Assert.True(level.length > level.currentSectionEndMarker.transform.position.x - level.currentSectionStartMarker.transform.position.x);

        TestGame.Run("click OnResumeClick");
        // Time stays stopped for at least 2 s after Resume and must be back at gameTimeScale by
        // 3.5 s.
        Commands.Wait(2f);
        Assert.Equal(0f, Time.timeScale);
        Commands.Wait(1.5f);
        Assert.Equal(GjGameManager.Instance.gameTimeScale, Time.timeScale);
        Assert.False(GjGameManager.Instance.isPaused);

        TestGame.Run("click OnPauseButtonClick");
        TestGame.Run("click OnRestartClick");
        // Restart from the pause menu must also leave the pause with time back at gameTimeScale,
        // without the countdown check above.
        Assert.True(TestGame.WaitUntil(() => !GjGameManager.Instance.isPaused));
        Assert.Equal(GjGameManager.Instance.gameTimeScale, Time.timeScale);

        TestGame.Run("click OnPauseButtonClick");
        TestGame.Run("click OnQuitClick");
        BackInTheMainMenu();
    }

    [Fact]
    public void TheWhitePlayerReachingTheLevelEndOpensTheResultsAndContinueReturnsToTheMenu()
    {
        TestGame.LaunchWithSave(TestGame.Veteran(0));
        // The section is set to the last one before the run starts, so the run begins there and
        // the level end comes within 20 s.
        GjGameProgressManager.CurrentLevel.SetCurrentSection(GjGameProgressManager.CurrentLevel.NumberOfSections);
        StartRun();
        Assert.True(TestGame.WaitUntil(() => TestGame.Menu == GjGuiStateType.levelResults_menu, 20f));
        Assert.False(GjParallax.Instance.ShouldScroll);
        Assert.NotNull(Object.FindObjectOfType<GjEndLevel>());

        TestGame.Run("click OnContinueClick");
        BackInTheMainMenu();
    }

    [Fact]
    public void RetryResetsTheObstaclesThatPoofedOrKilledSoTheyPoofAgainAndStopPulsing()
    {
        TestGame.LaunchWithSave(TestGame.Veteran(0));
        StartRun();
        PowerUps powerUps = GjGameManager.Instance.powerUps;
        powerUps.Set(PowerUpFlags.speed_bomb);
        // With the speed bomb on, obstacles poof, which shows as a disabled renderer; the test
        // waits for one and keeps it.
        Assert.True(TestGame.WaitUntil(() => Object.FindObjectsOfType<GjSubObstacle>().Any(o => !o.GetComponent<Renderer>().enabled)));
        GjSubObstacle poofed = Object.FindObjectsOfType<GjSubObstacle>().First(o => !o.GetComponent<Renderer>().enabled);
        powerUps.Unset(PowerUpFlags.speed_bomb);
        // Bomb and god mode off let the next obstacle kill the player; the obstacle that killed is
        // then found by a green channel below 1.
        GjGameManager.GodMode = false;
        Assert.True(TestGame.WaitUntil(() => Players.IsPlayerDead()));
        Commands.Wait(0.3f);
        SpriteRenderer failed = Object.FindObjectsOfType<GjSubObstacle>().Select(o => o.GetComponent<SpriteRenderer>()).First(r => r.color.g < 1f);
        DieAndQuitToTheResults();
        TestGame.Run("click OnRetryClick");
        Resume();
        Commands.Wait(0.5f);
        // After the retry the tinted obstacle must be white again and the poofed one visible
        // again.
        Assert.Equal(Color.white, failed.color);
        Assert.True(poofed.GetComponent<Renderer>().enabled);
        powerUps.Set(PowerUpFlags.speed_bomb);
        Assert.True(TestGame.WaitUntil(() => !poofed.GetComponent<Renderer>().enabled, 3f));
        // With the bomb back on, the same obstacle must poof again within 3 s while still more
        // than 200 units ahead of the white player.
        Assert.True(poofed.transform.position.x - Players.playerWhite.transform.position.x > 200f);
    }
}
