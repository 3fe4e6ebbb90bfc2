/*
 * Checks the main menu, save files, head start, reminder, debug menu and options through launches
 * of the game. The LaunchWithSave helper writes save.fam between a plain launch and a launch that
 * keeps data, so the second launch starts from exactly that file. SavedFile reads the written save
 * back with XmlSerializer, which lets tests check what reached disk and not only the state in
 * memory. Shown reports whether a named object in the open menu is active, even when it is hidden.
 * Theory tables fix the high-score steps of head start section and cost.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;
using Xunit;

public class MainMenuTests
{
    // Launches over a fresh data folder holding a save.fam with the given GjSaveGame fields
    // (null: no save file), or the raw text given.
    static void LaunchWithSave(string fields, string raw = null)
    {
        // The first launch prepares the data folder; the file is then written, and the second
        // launch reads it.
        TestGame.Launch();
        Directory.CreateDirectory(TestGame.DataPath);
        if (fields != null || raw != null)
        {
            // Raw text takes precedence over fields; fields are wrapped in the GjSaveGame root
            // element.
            File.WriteAllText(Path.Combine(TestGame.DataPath, "save.fam"), raw ?? "<GjSaveGame>" + fields + "</GjSaveGame>");
        }
        TestGame.Launch(keepData: true);
    }

    static GjSaveGame SavedFile()
    {
        // Reads the file at the path the game itself saves to.
        using (FileStream file = File.OpenRead(GjGameProgressManager.GetSavePath()))
        {
            return (GjSaveGame)new XmlSerializer(typeof(GjSaveGame)).Deserialize(file);
        }
    }

    static bool Shown(string name)
    {
        return TestGame.OpenMenu.GetComponentsInChildren<Transform>(true).First(t => t.name == name).gameObject.activeSelf;
    }

    /// <summary>
    /// Three true entries mark every tutorial type as completed.
    /// </summary>
    const string AllTutorials = "<tutorialTypesCompleted><boolean>true</boolean><boolean>true</boolean><boolean>true</boolean></tutorialTypesCompleted>";

    [Fact]
    public void LaunchShowsThePillsAndHighScoreOfTheSaveFile()
    {
        LaunchWithSave("<highScore>45</highScore><coins>2000</coins>");
        Assert.Equal(GjGuiStateType.main_menu, TestGame.Menu);
        Assert.Equal("2000", TestGame.LabelText("Label_Pills"));
        Assert.Equal("45", TestGame.LabelText("Label_HighScore"));
        TestGame.NoErrors();
    }

    [Theory]
    [InlineData(null)]
    [InlineData("<GjSaveGame><highScore>4")]
    public void AMissingOrBrokenSaveStartsAtLevelOneSectionOneWithNothingOwned(string raw)
    {
        LaunchWithSave(null, raw);
        Assert.Equal(1, GjGameProgressManager.CurrentLevel.levelNumber);
        Assert.Equal(1, GjGameProgressManager.CurrentLevel.CurrentSectionNumber);
        Assert.Equal(0, GjPlayer.levelCoins);
        Assert.Equal(0, GjPlayer.highScore);
        Assert.False(GjGameProgressManager.HasHeadStart());
        Assert.DoesNotContain(true, GjPlayer.tutorialsCompleted);
        Assert.Equal("0", TestGame.LabelText("Label_Pills"));
        TestGame.NoErrors();
    }

    [Fact]
    public void ACompletedSectionAndAQuitAreSavedAndComeBackOnTheNextLaunch()
    {
        TestGame.Launch();
        GjGameManager.GodMode = true;
        TestGame.StartRun();
        // Up to 20 jump attempts, one second apart, until the first point is scored.
        for (int i = 0; i < 20 && GjPlayer.levelScore < 1; i++)
        {
            TestGame.Run("Up");
            Commands.Wait(1f);
        }
        TestGame.Run("click OnPauseButtonClick");
        TestGame.Run("click OnQuitClick");
        int pills = GjPlayer.levelCoins;
        Assert.Equal(1, GjPlayer.highScore);
        // The relaunch must then restore totalRuns from the save rather than from memory.
        GjAnalytics.totalRuns = 0; // as a new process has it

        TestGame.Launch(keepData: true);
        Assert.Equal(1, GjPlayer.highScore);
        Assert.Equal(pills, GjPlayer.levelCoins);
        Assert.True(GjPlayer.tutorialsCompleted[(int)TutorialType.jump]);
        Assert.Equal(1, GjAnalytics.totalRuns);
        TestGame.NoErrors();
    }

    [Fact]
    public void ABoughtHeadStartStartsTheNextRunAtItsSectionAndIsSpent()
    {
        LaunchWithSave("<highScore>45</highScore><coins>2000</coins>");
        Assert.True(Shown("Button_HeadStart"));
        TestGame.Run("click OnBuyHeadStartClick");
        // Buying at high score 45 costs 1250, so 2000 - 1250 = 750 pills remain.
        Assert.Equal(750, GjPlayer.levelCoins);
        // The purchase is written to disk at once, before any run starts.
        Assert.True(SavedFile().headStart);
        Assert.Equal(750, SavedFile().coins);
        Assert.False(Shown("Button_HeadStart"));

        TestGame.StartRun();
        Assert.Equal(GjGameManager.GjGameState.eStateRun, TestGame.State);
        // The run starts at 30, the head start section for a high score of 45.
        Assert.Equal(30, GjPlayer.levelScore);
        GjLevelData section = GjGameProgressManager.CurrentLevel.GetCurrentSection();
        Assert.Equal("Levels/Level1_Environment_tiles.xml", section.tilesFile);
        Assert.Equal(1500f, section.sectionSpawnOffset);
        // Starting the run spends the head start and saves that.
        Assert.False(SavedFile().headStart);
        TestGame.NoErrors();
    }

    [Theory]
    [InlineData(19, 5000, false, false)]
    [InlineData(20, 1249, true, false)]
    [InlineData(20, 1250, true, true)]
    public void TheHeadStartButtonShowsFromTwentyAndBuysOnlyWithEnoughPills(int highScore, int pills, bool shown, bool bought)
    {
        LaunchWithSave("<highScore>" + highScore + "</highScore><coins>" + pills + "</coins>");
        Assert.Equal(shown, Shown("Button_HeadStart"));
        if (shown)
        {
            TestGame.Run("click OnBuyHeadStartClick");
        }
        Assert.Equal(bought, GjGameProgressManager.HasHeadStart());
        Assert.Equal(bought ? pills - 1250 : pills, GjPlayer.levelCoins);
    }

    [Theory]
    [InlineData(0, 0)]
    [InlineData(19, 0)]
    [InlineData(20, 15)]
    [InlineData(39, 15)]
    [InlineData(40, 30)]
    [InlineData(59, 30)]
    [InlineData(60, 50)]
    [InlineData(99, 50)]
    [InlineData(100, 80)]
    [InlineData(125, 80)]
    [InlineData(126, 100)]
    [InlineData(157, 100)]
    [InlineData(158, 120)]
    [InlineData(201, 145)]
    [InlineData(251, 175)]
    [InlineData(1000, 540)]
    public void HeadStartSectionFollowsTheHighScore(int highScore, int section)
    {
        // GetHeadStartSection reads only the save, so no launch is needed.
        GjGameProgressManager.saveGame = new GjSaveGame { highScore = highScore };
        Assert.Equal(section, GjGameProgressManager.GetHeadStartSection());
    }

    [Theory]
    [InlineData(0, 1250)]
    [InlineData(124, 1250)]
    [InlineData(125, 1315)]
    [InlineData(126, 1385)]
    [InlineData(160, 1385)]
    [InlineData(200, 1455)]
    [InlineData(201, 1530)]
    [InlineData(500, 1870)]
    [InlineData(1000, 2170)]
    public void HeadStartCostFollowsTheHighScore(int highScore, int cost)
    {
        // From 0 to 124 the cost stays at 1250 and rises in steps above that.
        GjGameProgressManager.saveGame = new GjSaveGame { highScore = highScore };
        Assert.Equal(cost, GjGameProgressManager.GetHeadStartCost());
    }

    [Fact]
    public void TheReminderOpensOnTheSixthSessionWithoutBuyingAndOnKeyL()
    {
        // Five sessions are saved without a purchase, so this launch is the sixth.
        LaunchWithSave("<highScore>45</highScore><coins>2000</coins><numSessionsNotBoughtHeadStart>5</numSessionsNotBoughtHeadStart>");
        Assert.Equal(GjGuiStateType.reminder_popup, TestGame.Menu);
        // Opening the reminder resets the counter.
        Assert.Equal(0, GjAnalytics.numSessionsNotBoughtHeadStart);
        TestGame.Run("click ClosePopup");
        Assert.Equal(GjGuiStateType.main_menu, TestGame.Menu);
        // The L key opens the reminder at any time.
        TestGame.Run("L");
        Assert.Equal(GjGuiStateType.reminder_popup, TestGame.Menu);
        TestGame.NoErrors();
    }

    [Theory]
    [InlineData(2000, false, 4, 5)]
    [InlineData(1000, false, 5, 5)]
    [InlineData(2000, true, 5, 5)]
    public void OnlyASessionThatCouldBuyAHeadStartCountsTowardTheReminder(int pills, bool everBought, int before, int after)
    {
        // Rows: 2000 pills can afford the head start and count 4 up to 5; 1000 pills cannot afford
        // it and leave 5; an earlier purchase also leaves 5.
        LaunchWithSave("<highScore>45</highScore><coins>" + pills + "</coins><numSessionsNotBoughtHeadStart>" + before
            + "</numSessionsNotBoughtHeadStart><hasEverBoughtHeadStart>" + (everBought ? "true" : "false") + "</hasEverBoughtHeadStart>");
        Assert.Equal(GjGuiStateType.main_menu, TestGame.Menu);
        Assert.Equal(after, GjAnalytics.numSessionsNotBoughtHeadStart);
    }

    [Fact]
    public void TheDebugMenuPausesTogglesShowTheirStateAndAddPillsSaves()
    {
        TestGame.Launch();
        // Saved so that the music setting can be restored for later tests.
        bool music = InGameMusicController.ingameMusicON;
        TestGame.Run("click OnStateChange Button_Debug");
        Assert.Equal(GjGuiStateType.debug_menu, TestGame.Menu);
        // The debug menu pauses the game, and closing it restores a timeScale of 1.
        Assert.Equal(0f, Time.timeScale);
        TestGame.Run("click ToggleInfiniteRetries");
        Assert.True(GjGameManager.InfiniteRetries);
        TestGame.Run("click ToggleGameMusic");
        Assert.Equal(!music, InGameMusicController.ingameMusicON);
        TestGame.Run("click ToggleGodMode");
        Assert.True(GjGameManager.GodMode);
        Assert.Equal("GOD MODE = True", TestGame.LabelText("Label_Console"));
        // Waits past the console's display time, after which it is hidden.
        Commands.Wait(3.1f);
        Assert.False(Shown("Console"));
        TestGame.Run("click AddSoftCurrency");
        Assert.Equal(10000, GjPlayer.levelCoins);
        // Adding pills saves them to disk at once.
        Assert.Equal(10000, SavedFile().coins);
        TestGame.Run("click ClosePopup");
        Assert.Equal(GjGuiStateType.main_menu, TestGame.Menu);
        Assert.Equal(1f, Time.timeScale);
        InGameMusicController.ingameMusicON = music;
        TestGame.NoErrors();
    }

    [Fact]
    public void ResetProgressClearsEverythingAndSaves()
    {
        // Starts from section 4 with everything completed, so the reset has something to clear.
        LaunchWithSave("<currentSection>4</currentSection><highScore>45</highScore><coins>2000</coins>" + AllTutorials);
        TestGame.Run("click OnStateChange Button_Debug");
        TestGame.Run("click ResetProgress");
        Assert.Equal("Game Progress Has Been Reset!", TestGame.LabelText("Label_Console"));
        Assert.Equal(0, GjPlayer.highScore);
        Assert.Equal(0, GjPlayer.levelCoins);
        Assert.DoesNotContain(true, GjPlayer.tutorialsCompleted);
        Assert.Equal(1, GjGameProgressManager.CurrentLevel.CurrentSectionNumber);
        GjSaveGame saved = SavedFile();
        Assert.Equal(0, saved.highScore);
        Assert.Equal(0, saved.coins);
        Assert.Equal(1, saved.currentSection);
        Assert.DoesNotContain(true, saved.tutorialTypesCompleted);
        TestGame.NoErrors();
    }

    [Fact]
    public void ResetProgressClearsABoughtHeadStartSoTheNextRunIsAFirstRun()
    {
        LaunchWithSave("<highScore>45</highScore><coins>2000</coins>" + AllTutorials);
        TestGame.Run("click OnBuyHeadStartClick");
        TestGame.Run("click OnStateChange Button_Debug");
        TestGame.Run("click ResetProgress");
        TestGame.Run("click ClosePopup");
        // The reset also clears the bought head start, in the menu and in the file.
        Assert.False(Shown("Sprite_GotHeadStart"));
        Assert.False(SavedFile().headStart);
        TestGame.Run("click OnTapToRunClick");
        // The next run behaves as a first run: tutorial 0 shows, and the level is at section 1.
        Assert.True(TestGame.WaitUntil(() => GjPlayer.tutorialShowing[0]));
        Assert.Equal(1, GjGameProgressManager.CurrentLevel.CurrentSectionNumber);
        TestGame.NoErrors();
    }

    [Fact]
    public void TheVolumeToggleKeepsItsSettingAcrossLaunches()
    {
        TestGame.Launch();
        TestGame.Run("click OnClick Toggle_Volume");
        Assert.Equal(0f, AudioListener.volume);
        AudioListener.volume = 1f; // as a new process has it
        TestGame.Launch(keepData: true);
        Assert.Equal(0f, AudioListener.volume);
        TestGame.Run("click OnClick Toggle_Volume");
        Assert.Equal(1f, AudioListener.volume);
        // The preference holds the restored volume of 1.
        Assert.Equal(1f, PlayerPrefs.GetFloat("Volume"));
        TestGame.NoErrors();
    }

    [Fact]
    public void CreditsOpensAndClosesAndFeedbackOpensTheSurvey()
    {
        TestGame.Launch();
        TestGame.Run("click OnCreditsClick");
        Assert.Equal(GjGuiStateType.credits_popup, TestGame.Menu);
        TestGame.Run("click ClosePopup");
        Assert.Equal(GjGuiStateType.main_menu, TestGame.Menu);
        TestGame.Run("click OnStateChange Button_Feedback");
        Assert.Equal(GjGuiStateType.feedback_popup, TestGame.Menu);
        // The click prints its OpenURL call, so console output is captured; the finally block
        // restores the console even if the click throws.
        TextWriter console = Console.Out;
        StringWriter printed = new StringWriter();
        Console.SetOut(printed);
        try
        {
            TestGame.Run("click OnFeedbackClick");
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Contains("OpenURL: http://survey.example/s/game-feedback", printed.ToString());
        // The click also records in the preferences that feedback was sent.
        Assert.Equal(1, PlayerPrefs.GetInt("HasSentFeedback"));
        TestGame.NoErrors();
    }
}
