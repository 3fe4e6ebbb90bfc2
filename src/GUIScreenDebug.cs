/*
 * Debug screen whose buttons toggle global cheat flags, reset or pad progress, and flash a short
 * message in a console label. Creating it pauses the game, and destroying it clears the paused
 * flag. Messages are shown by a single named coroutine that is restarted for each new message.
 */
using System;
using UnityEngine;
using System.Collections;

public class GUIScreenDebug : GUIScreenBase
{
    public GameObject DBGConsoleGO;
    public UILabel DBGConsoleLabel;
    bool UIDisplayVisible;
    string UIDisplayText = string.Empty;

    void Awake()
    {
        DBGConsoleGO.SetActive(false);

        // The game manager may not exist, for example outside gameplay, so pausing is skipped
        // then.
        if (GjGameManager.Instance != null)
        {
            // Pause game
            GjTime.timeScale                = 0.0f;
            GjGameManager.Instance.isPaused = true;
        }
    }

    public void OnDebugButtonClick()
    {
    }

    void OnDestroy()
    {
        if (GjGameManager.Instance != null)
        {
            // Unpause game
            GjGameManager.Instance.isPaused = false;
        }
    }

    void TriggerTimedUIDisplay(string text, float secs = 3)
    {
        // Starting and stopping by name lets a new message cancel the timer of the previous one,
        // so only one countdown runs.
        StopCoroutine("UIDisplayTimer");
        UIDisplayText = text;
        StartCoroutine("UIDisplayTimer", secs);
    }

    IEnumerator UIDisplayTimer(float duration)
    {
        float timer = 0;
        UIDisplayVisible = true;

        // Durations under one second start at 100 percent, so the loop is skipped and the message
        // is cleared at once.
        float perc = duration >= 1 ? (timer / duration) : 1;

        while (perc < 1f)
        {
            DBGConsoleGO.SetActive(true);

            // Unscaled time keeps the countdown running while GjTime.timeScale is zero; a 3 second
            // message lasts about 180 frames at 60 frames per second.
            timer += Time.unscaledDeltaTime;
            perc = timer / duration;

            DBGConsoleLabel.text = UIDisplayText;
            yield return null;
        }

        UIDisplayVisible = false;
        UIDisplayText = string.Empty;
        DBGConsoleLabel.text = UIDisplayText;
        DBGConsoleGO.SetActive(false);
    }

    public void ToggleInfiniteRetries()
    {
        GjGameManager.InfiniteRetries = !GjGameManager.InfiniteRetries;
        TriggerTimedUIDisplay("INFINITE RETRIES = " + GjGameManager.InfiniteRetries, 3f);
    }

    public void ToggleGodMode()
    {
        GjGameManager.GodMode = !GjGameManager.GodMode;
        TriggerTimedUIDisplay("GOD MODE = " + GjGameManager.GodMode, 3f);
    }

    public void ToggleGameMusic()
    {
        InGameMusicController.ingameMusicON = !InGameMusicController.ingameMusicON;
        TriggerTimedUIDisplay("INGAME MUSIC = " + InGameMusicController.ingameMusicON, 3f);
    }

    public void ResetProgress()
    {
        GjGameProgressManager.ResetProgress();
        TriggerTimedUIDisplay("Game Progress Has Been Reset!", 3f);
    }
    
    public void AddSoftCurrency()
    {
        // Adds 10000 coins to the run total and saves right away.
        GjPlayer.levelCoins += 10000;
        GjGameProgressManager.SaveProgress();
    }
}
