/*
 * Popup GUI state for the save_me_popup state type.
 */
using UnityEngine;
using GameJolt.APIFramework;

class GUIStateSaveMe : GUIStatePopup
{
	public override GjGuiStateType StateType() {
		return GjGuiStateType.save_me_popup;
	}
}
