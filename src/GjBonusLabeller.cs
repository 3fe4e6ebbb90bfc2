/*
 * Writes GjPlayer.sectionBonus into the attached UILabel each time the object is enabled.
 */
using UnityEngine;
using GameJolt.APIFramework;

public class GjBonusLabeller : MonoBehaviour 
{
	private UILabel m_label;

	void Awake()
	{
		m_label = GetComponent<UILabel>();
	}

	void OnEnable()
	{
		m_label.text = "" + GjPlayer.sectionBonus;
	}
}
