// Starts the game through the start's scene building as a fresh launch would: a new data folder,
// the game's static state as a new process has it, the stand-ins reset and a fixed random seed.
using System;
using System.IO;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

static class TestGame
{
    public static string DataPath;

    public static void Launch(InputMode mode = InputMode.Tap, bool keepData = false, int seed = 1)
    {
        Engine.Reset();
        if (!keepData || DataPath == null)
        {
            DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        }
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", DataPath);
        Debug.unityLogger.logEnabled = false;
        UnityEngine.Random.InitState(seed);
        FB.Reset();
        UnityPurchasing.Charge = p => false;
        Analytics.events.Clear();
        GjGameProgressManager.saveGame = new GjSaveGame();
        GjPlayer.ResetProgress();
        GjPlayer.CanProgressToNexSection = true;
        GjGameManager.GodMode = false;
        GjGameManager.InfiniteRetries = false;
        GjFacebookManager.friendScoreInfo.Clear();
        GjFacebookManager.isFetchingLeaderboard = false;
        GjFacebookManager.downloadedFriendPics = false;
        GjAnalytics.hasHighScoreThisRun = false;
        GUIScreenMainMenu.hasJustBoughtHeadStart = false;
        Scenes.Start(mode);
        Commands.Wait(0.5f);
    }

    // A launch over a save file, as after earlier sessions.
    public static void LaunchWithSave(GjSaveGame save, InputMode mode = InputMode.Tap)
    {
        Engine.Reset();
        DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(DataPath);
        using (FileStream file = File.Create(Path.Combine(DataPath, "save.fam")))
        {
            new System.Xml.Serialization.XmlSerializer(typeof(GjSaveGame)).Serialize(file, save);
        }
        Launch(mode, true);
    }

    public static GjSaveGame Veteran(int coins, int highScore = 0)
    {
        return new GjSaveGame { coins = coins, highScore = highScore, tutorialTypesCompleted = new[] { true, true, true } };
    }

    // Runs frames until the condition holds, at most the given seconds; returns whether it held.
    public static bool WaitUntil(Func<bool> condition, float seconds = 10f)
    {
        for (int i = 0; i < seconds * 60 && !condition(); i++)
        {
            Engine.Step();
        }
        return condition();
    }

    public static string Run(string command)
    {
        return Commands.Run(command);
    }

    // Taps to run and waits until the intro has ended and the run has started.
    public static void StartRun()
    {
        Run("click OnTapToRunClick");
        Commands.Wait(4f);
    }

    public static GjGuiStateType Menu
    {
        get { return UIManager.Instance.GetState(); }
    }

    public static GjGameManager.GjGameState State
    {
        get { return GjGameManager.Instance.CurrentGameState; }
    }

    public static GameObject OpenMenu
    {
        get { return UIManager.Instance.GetMenuFromStateType(Menu); }
    }

    public static string LabelText(string name)
    {
        return OpenMenu.GetComponentsInChildren<UILabel>(true).First(l => l.name == name).text;
    }

    public static void NoErrors()
    {
        Xunit.Assert.Empty(Engine.Errors);
    }
}
