/*
 * Popup GUI state for the deathResults_menu state type.
 */
using UnityEngine;
using GameJolt.APIFramework;

public class GUIStateDeathResultScreen : GUIStatePopup
{
	public override GjGuiStateType StateType()
	{
		return GjGuiStateType.deathResults_menu;
	}
}
