/*
 * Static counters and event loggers report gameplay milestones to both Facebook app events and
 * Unity Analytics, sending the same property dictionary to each. OnAppStart zeroes the per-session
 * counters, while totalRuns and runsBetweenHighScores keep counting across sessions. OnRunStart
 * bumps the run counters and clears the high-score flag, and OnHighScore sets it. OnResults reads
 * the flag to decide whether to also log a HighScore event and restart the runs-between count.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine.Analytics;

public static class GjAnalytics
{
    public static int runsBetweenHighScores = 0;
    public const int SessionsWithoutHeadStartForReminder = 6;

    public static int totalRuns;
    public static int numSessionsNotBoughtHeadStart;
    public static bool hasEverBoughtHeadStart;

    public static int numRuns;
    public static bool hasHighScoreThisRun;

    //Should be reset on app start
    public static int numSaveMeAdsWatched;
    public static int numSaveMeCurrency;

    //Facebook logging methods go here
    public static void OnAppStart()
    {
        numRuns = 0;
        numSaveMeAdsWatched = 0;
        numSaveMeCurrency = 0;
    }

    public static void OnRunStart()
    {
        numRuns++;
		totalRuns++;
        // The current run is counted too. After a reset to 0, a high score on the very next run
        // reports 1.
        runsBetweenHighScores++;
        hasHighScoreThisRun = false;

        Dictionary<string, object> properties = new Dictionary<string, object>();
        properties.Add("numRuns", numRuns);

		// The per-session run count is also passed as the event's numeric value.
		FB.LogAppEvent("RunStart",
			(float)numRuns,
			properties);

        Analytics.CustomEvent("RunStart", properties);
    }

    public static void OnTutorialCompleted(TutorialType type)
    {
        //Log that the tutorial was completed. If it's the aberration tutorial log this as an onboarding completed.
        Dictionary<string, object> properties = new Dictionary<string, object>();
        properties.Add("tutorialType", type.ToString());

		FB.LogAppEvent("TutorialCompleted",
            parameters: properties);

		Analytics.CustomEvent("TutorialCompleted", properties);

        // The aberration tutorial additionally logs OnboardingCompleted, with no properties.
        if (type == TutorialType.aberration)
        {
			FB.LogAppEvent("OnboardingCompleted");

            Analytics.CustomEvent("OnboardingCompleted");
        }
    }

    public static void OnDeath(int level, int section, int timesDied)
    {
        Dictionary<string, object> properties = new Dictionary<string, object>();
        properties.Add("level", level);
        properties.Add("section", section);
        properties.Add("timesDied", timesDied);

        // The section number doubles as the event's numeric value.
        FB.LogAppEvent("Death",
			(float)section,
			properties);
		Analytics.CustomEvent("Death", properties);
    }

    public static void OnRestart()
    {
        OnRunStart();
    }

    public static void OnSaveMe(bool ads)
    {
        // Exactly one counter grows per call. The value sent to Facebook is their sum: two ad
        // saves and one coin save give 3.
        if (ads)
            numSaveMeAdsWatched++;
        else
            numSaveMeCurrency++;

        
        Dictionary<string, object> properties = new Dictionary<string, object>();
        properties.Add("ads", ads);
        properties.Add("numSaveMeAds", numSaveMeAdsWatched);
        properties.Add("numSaveMeCurrency", numSaveMeCurrency);

        FB.LogAppEvent("SaveMe",
			(float)(numSaveMeAdsWatched+numSaveMeCurrency),
			properties);

        Analytics.CustomEvent("SaveMe", properties);
    }

    public static void OnHighScore()
    {
        hasHighScoreThisRun = true;
    }

	public static void OnResults(int score, int highScore)
	{
		var pc = GjPlayerController.instance;
        
		Dictionary<string, object> properties = new Dictionary<string, object>();

		properties.Add("score", score);
		properties.Add("highScore", highScore);
		// The timesDied property is taken from the controller's saveMesUsed count.
		properties.Add("timesDied", pc.saveMesUsed);

		FB.LogAppEvent("Results",
			(float)pc.saveMesUsed,
			properties);

        Analytics.CustomEvent("Results", properties);

        if (hasHighScoreThisRun) 
        {
            // The HighScore event reuses the Results properties, with runsBetweenHighScores added.
            properties.Add("runsBetweenHighScores", runsBetweenHighScores);

            FB.LogAppEvent("HighScore",
                (float)highScore,
                parameters: properties);

            Analytics.CustomEvent("HighScore", properties);

            // Cleared so the next count starts with the following run.
            runsBetweenHighScores = 0;
        }
   
	}

	public static void OnHeadStartPurchase(int pillCountBefore, int price, int highScore)
	{
		Dictionary<string, object> properties = new Dictionary<string, object>();
		properties.Add("pillCountBefore", pillCountBefore);
		properties.Add("price", price);
        properties.Add("highScore", highScore);

		FB.LogAppEvent("HeadStartPurchase",
			parameters: properties);

        Analytics.CustomEvent("HeadStartPurchase", properties);
	}

    public static void OnIAPPurchase(int pillCountBefore, int highScore)
    {
		Dictionary<string, object> properties = new Dictionary<string, object>();
		properties.Add("pillCountBefore", pillCountBefore);
        properties.Add("highScore", highScore);

		FB.LogAppEvent("IAPPurchase",
			parameters: properties);
              
        Analytics.CustomEvent("IAPPurchase", properties);
    }
}
