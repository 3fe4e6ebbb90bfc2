/*
 * Leaderboard popup screen with no behaviour beyond the base hooks.
 */
using UnityEngine;

public class GUIScreenLeaderboardPopup : GUIScreenBase
{
}
