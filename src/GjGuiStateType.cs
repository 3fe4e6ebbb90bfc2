/// <summary>
/// GUI states; maxStates comes last, so it equals the number of states.
/// </summary>
public enum GjGuiStateType
{
	main_menu,
	pause_menu,
	levelResults_menu,
	ingame,
	deathResults_menu,
	save_me_popup,
	leaderboard_popup,
	debug_menu,
	credits_popup,
	feedback_popup,
	login_popup,
	shop_popup,
	reminder_popup,

	maxStates
}
