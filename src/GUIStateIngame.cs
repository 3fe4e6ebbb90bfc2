using UnityEngine;
using GameJolt.APIFramework;

public class GUIStateIngame : GUIState 
{
	public override GjGuiStateType StateType() {
		return GjGuiStateType.ingame;
	}

	public override void OnEnter(StateParameter param) 
	{
		UIManager.Instance.OpenMenu(StateType());

		var previousState = UIManager.Instance.previousGUIState.StateType();
        //Should only be done when the game is started from main menu. Not for reset or retry
        if (previousState == GjGuiStateType.main_menu)
        {
            Application.LoadLevel("InGame");
        }
	}

	public override void OnUpdate() 
	{

	}

	public override void OnExit(StateParameter param) 
	{
		var nextState = UIManager.Instance.nextGUIState.StateType();
		var isPausing = (nextState == GjGuiStateType.pause_menu);
		UIManager.Instance.CloseMenu(StateType(), !isPausing);
	}
}
