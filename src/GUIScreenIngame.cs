/*
 * In-game HUD screen exposed through a static instance, handling the pause button, tutorial
 * prompts and the section-complete animation.
 */
using UnityEngine;

public class GUIScreenIngame : GUIScreenBase
{
    static public GUIScreenIngame instance = null;

    public Animation sectionCompleteAnim;
    public GameObject jumpButtonTutorial;
    public GameObject duckButtonTutorial;
    public GameObject pauseButton;

    void Awake()
    {
        // The static instance is replaced by whichever screen awoke last.
        instance = this;
        jumpButtonTutorial.SetActive(false);
        duckButtonTutorial.SetActive(false);
    }

    public void OnDebugButtonClick()
    {
    }

    public void OnPauseButtonClick()
    {
        // Pausing only works from the ingame state, so a second press or an app pause while
        // already in a menu does nothing.
        if (UIManager.Instance.GetState() == GjGuiStateType.ingame)
        {
            UIManager.Instance.SetState(GjGuiStateType.pause_menu);
            GjGameManager.Instance.isPaused = true;    
        }
    }

    #region Application Events
    void OnApplicationPause(bool paused)
    {
        // Backgrounding the app goes through the same path as the pause button.
        if (paused)
        {
            OnPauseButtonClick();
        }
    }
    #endregion

    #region Tutorial
    public void OnTutorial(TutorialType type, bool enabled)
    {
        jumpButtonTutorial.SetActive(type == TutorialType.jump && enabled);
        duckButtonTutorial.SetActive(type == TutorialType.duck && enabled);
        // At most one tutorial prompt is shown, and the pause button is hidden whenever any
        // tutorial is enabled, whatever its type.
        pauseButton.SetActive(!enabled);
    }
    #endregion

    #region Section
    public void PlaySectionComplete()
    {
        // Position is reset before every play so the animation starts from the screen centre.
        sectionCompleteAnim.transform.localPosition = Vector3.zero;
        sectionCompleteAnim.Play();
    }
    #endregion
}
