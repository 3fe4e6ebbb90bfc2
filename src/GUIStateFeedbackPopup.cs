/*
 * Popup GUI state for the feedback_popup state type.
 */
using UnityEngine;
using GameJolt.APIFramework;

class GUIStateFeedbackPopup : GUIStatePopup {
	public override GjGuiStateType StateType() {
		return GjGuiStateType.feedback_popup;
	}
}
