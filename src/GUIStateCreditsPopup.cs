/*
 * Popup GUI state for the credits_popup state type.
 */
using UnityEngine;
using GameJolt.APIFramework;

class GUIStateCreditsPopup : GUIStatePopup
{
	public override GjGuiStateType StateType() {
		return GjGuiStateType.credits_popup;
	}
}
