/*
 * Shows the game manager's save-me cost on this object's label whenever it is enabled.
 */
using UnityEngine;

public class GjSaveMeCostLabeller : MonoBehaviour
{
	void OnEnable()
    {
        UILabel label = GetComponent<UILabel>();
		label.text = "" + GjGameManager.Instance.saveMeCost;
    }
}
