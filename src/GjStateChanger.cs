/*
 * Switches the UI manager to the GUI state chosen in the inspector when OnStateChange is called.
 */
using UnityEngine;

public class GjStateChanger : MonoBehaviour
{	
	[SerializeField]
	private GjGuiStateType m_stateType;
		
	public void OnStateChange()
	{
		UIManager.Instance.SetState(m_stateType);
	}
	
}
