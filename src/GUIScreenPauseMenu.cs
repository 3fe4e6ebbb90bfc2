/*
 * Pause menu that stops game time when shown and restores it on resume, asking the resume prompter
 * first if the player is alive.
 */
using UnityEngine;

public class GUIScreenPauseMenu : GUIScreenBase
{
    void OnEnable()
    {
        // Pause game
        GjTime.timeScale = 0.0f;
        GjGameManager.Instance.isPaused = true;
    }

    #region Buttons

    public void OnResumeClick()
    {
        UIManager.Instance.GoBack();

        if (GjPlayerController.instance != null && GjPlayerController.instance.IsPlayerDead() == false)
        {
            // A living player gets the resume prompt, and the game unpauses only when its callback
            // runs; a dead or absent player unpauses immediately.
            GjResumePrompter.Prompt(() => { Unpause(); });
        }
        else
        {
            Unpause();
        }
    }

    void Unpause()
    {
        GjTime.timeScale = GjGameManager.Instance.gameTimeScale;
        GjGameManager.Instance.isPaused = false;
    }
    #endregion
}
