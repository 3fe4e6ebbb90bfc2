/*
 * Popup GUI states pause the game by setting GjTime.timeScale to zero on enter, then open their
 * menu over the current one. On exit the menu closes and time returns to the game manager's scale,
 * or 1 with no manager. The pause menu state is the exception: its exit leaves the time scale as
 * it is.
 */
using UnityEngine;
using GameJolt.APIFramework;

public class GUIStateIngamePauseMenu : GUIStatePopup
{
	public override GjGuiStateType StateType()
	{
		return GjGuiStateType.pause_menu;
	}
}

/// abstract class for menu types that do not hide the background menu.
public abstract class GUIStatePopup : GUIState 
{
	public override void OnEnter(StateParameter param) 
	{
		GjDebug.Log("SETTING TimeScale to 0.0f @ GUIStatePopup.OnEnter");
		GjTime.timeScale = 0.0f;
		UIManager.Instance.OpenMenu(StateType());
	}

	public override void OnUpdate() 
	{

	}

	public override void OnExit(StateParameter param)
	{
		UIManager.Instance.CloseMenu(StateType(), true);
		GjDebug.Log("SETTING TimeScale to 1.0f @ GUIStatePopup.OnExit");

		if (StateType() != GjGuiStateType.pause_menu)
        {
            if (GjGameManager.Instance != null)
                GjTime.timeScale = GjGameManager.Instance.gameTimeScale;
            else
                GjTime.timeScale = 1.0f;
        }
	}
}
