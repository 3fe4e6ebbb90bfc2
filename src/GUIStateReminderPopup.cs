/*
 * Popup GUI state for the reminder_popup state type.
 */
using UnityEngine;
using GameJolt.APIFramework;

public class GUIStateReminderPopup : GUIStatePopup {
	public override GjGuiStateType StateType() {
		return GjGuiStateType.reminder_popup;
	}
}
