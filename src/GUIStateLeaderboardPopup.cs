/*
 * Popup GUI state for the leaderboard_popup state type.
 */
using UnityEngine;
using GameJolt.APIFramework;

class GUIStateLeaderboardPopup : GUIStatePopup {
	public override GjGuiStateType StateType() {
		return GjGuiStateType.leaderboard_popup;
	}
}
