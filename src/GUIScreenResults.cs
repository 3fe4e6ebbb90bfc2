/*
 * Results screen that returns to the main menu and removes itself after scene loads.
 */
using UnityEngine;

public class GUIScreenResults : GUIScreenBase
{
    public void OnContinueClick()
    {
        UIManager.Instance.SetState(GjGuiStateType.main_menu);
        Application.LoadLevel("MainMenu");
    }

    void OnLevelWasLoaded (int level)
	{
		Destroy(gameObject);
	}
}
