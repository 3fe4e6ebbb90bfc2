/*
 * Popup GUI state for the debug_menu state type.
 */
using UnityEngine;
using GameJolt.APIFramework;

public class GUIStateDebugMenu : GUIStatePopup
{
	public override GjGuiStateType StateType() {
		return GjGuiStateType.debug_menu;
	}
}
