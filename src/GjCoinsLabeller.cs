/*
 * Shows either the section or the level coin count in a UILabel. The label is set on enable and
 * then follows the matching GjPlayer change event, which is subscribed in OnEnable and removed in
 * OnDisable.
 */
using UnityEngine;
using GameJolt.APIFramework;

public class GjCoinsLabeller : MonoBehaviour 
{
	private UILabel m_label;
	[SerializeField]bool m_isSectionCoins;

	void Awake()
	{
		m_label = GetComponent<UILabel>();
	}

	void OnEnable()
	{
		m_label.text = "" + (m_isSectionCoins ? GjPlayer.sectionCoins : GjPlayer.levelCoins);

        if (m_isSectionCoins)
        {
            GjPlayer.sectionCoinsChangeEvent += HandleCoinsChangeEvent;
        }
        else
        {
            GjPlayer.levelCoinsChangeEvent += HandleCoinsChangeEvent;
        }
	}

    void HandleCoinsChangeEvent(int newCoins)
    {
		m_label.text = "" + newCoins;
    }

    void OnDisable()
    {
        // This must pick the same event as OnEnable, so m_isSectionCoins has to stay unchanged
        // while the component is enabled.
        if (m_isSectionCoins)
        {
            GjPlayer.sectionCoinsChangeEvent -= HandleCoinsChangeEvent;
        }
        else
        {
            GjPlayer.levelCoinsChangeEvent -= HandleCoinsChangeEvent;
        }
    }
}
