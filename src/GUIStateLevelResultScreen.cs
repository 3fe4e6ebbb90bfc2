/*
 * Popup GUI state for the levelResults_menu state type.
 */
using UnityEngine;
using GameJolt.APIFramework;

public class GUIStateLevelResultScreen : GUIStatePopup
{

	public override GjGuiStateType StateType()
	{
		return GjGuiStateType.levelResults_menu;
	}
}
