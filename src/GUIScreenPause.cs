/*
 * Pause screen that shows distance run in the current section against the level length and handles
 * resume, restart and quit.
 */
using UnityEngine;

public class GUIScreenPause : GUIScreenBase
{
    public UILabel m_distanceLabel;
    void Awake()
    {
        GjLevel level = GjGameProgressManager.CurrentLevel;

        Vector3 pos          = GjPlayerController.instance.playerWhite.transform.position;

        Vector3 start        = level.currentSectionStartMarker.transform.position;
        Vector3 end          = level.currentSectionEndMarker.transform.position;

        // Only the x axis counts; a player behind the start marker counts as zero. Example: player
        // x 130 and start x 100 give 30, shown as "30 / 500" when the level length is 500.
        float distanceRun    = Mathf.Abs(pos.x - start.x);
        float totalDist      = level.length;

        if (pos.x < start.x)
            distanceRun = 0;

        m_distanceLabel.text = "" + (int)distanceRun + " / " + (int)totalDist;
    }
    void OnResumeClick()
    {
        UIManager.Instance.GoBack();
    }

    void OnRestartClick()
    {
        GjGameManager.Instance.DoReset();
        // Resuming goes through a GUIScreenPauseMenu on the same GameObject.
        GetComponent<GUIScreenPauseMenu>().OnResumeClick();
    }

    void OnQuitClick()
    {
        UIManager.Instance.SetState(GjGuiStateType.main_menu);
        Application.LoadLevel("MainMenu");
    }

    void OnLevelWasLoaded (int level)
    {
        // The screen removes itself after any scene load.
        Destroy(gameObject);
    }
}
