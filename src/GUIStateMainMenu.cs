/*
 * Main menu GUI state: entering it logs and opens the main menu, while its update and exit do
 * nothing.
 */
using UnityEngine;
using GameJolt.APIFramework;

public class GUIStateMainMenu : GUIState 
{
	public override GjGuiStateType StateType() {
		return GjGuiStateType.main_menu;
	}

	public override void OnEnter(StateParameter param) 
	{
		GjDebug.Log("GUIStateMainMenu.OnEnter");
		UIManager.Instance.OpenMenu(StateType());
		
	}

	public override void OnUpdate() 
	{
		
	}

	public override void OnExit(StateParameter param) 
	{
		
	}
}
