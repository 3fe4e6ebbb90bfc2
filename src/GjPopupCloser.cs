/*
 * Closes the current popup by asking the UI manager to go back one step.
 */
using UnityEngine;

public class GjPopupCloser : MonoBehaviour {

	public void ClosePopup()
    {
        UIManager.Instance.GoBack();
    }
}
