/*
 * Popup GUI state for the shop_popup state type.
 */
using UnityEngine;
using GameJolt.APIFramework;

public class GUIStateShopPopup : GUIStatePopup
{
	public override GjGuiStateType StateType()
	{
		return GjGuiStateType.shop_popup;
	}
}
