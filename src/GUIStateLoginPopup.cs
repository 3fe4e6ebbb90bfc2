/*
 * Popup GUI state for the login_popup state type.
 */
using UnityEngine;
using GameJolt.APIFramework;

class GUIStateLoginPopup : GUIStatePopup {
	public override GjGuiStateType StateType() {
		return GjGuiStateType.login_popup;
	}
}
