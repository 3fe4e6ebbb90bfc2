/*
 * Keeps a label showing the level score. The label updates on score-change events and plays an
 * optional scale tween when a section completes. Both event subscriptions exist only while the
 * component is enabled.
 */
using UnityEngine;

public class GjScoreLabeller : MonoBehaviour
{
	private UILabel m_label;
	private TweenScale m_tweener;
	
	void Awake()
	{
		m_label = GetComponent<UILabel>();
		m_tweener = GetComponent<TweenScale>();
	}

    void OnEnable()
    {
		m_label.text = "" + GjPlayer.levelScore;
		GjPlayer.levelScoreChangeEvent += HandleScoreChangeEvent;
		MarkerHitDetector.OnSectionComplete += HandleSectionCompleteEvent;
    }

	void HandleSectionCompleteEvent()
	{
		// The TweenScale is optional; without it, section completion is ignored.
		if (m_tweener != null)
		{
			m_tweener.PlayForward();
		}
	}

	void HandleScoreChangeEvent(int newScore)
	{
		m_label.text = "" + newScore;
	}

	/// <summary>
	/// Unsubscribes to mirror OnEnable, so the static events stop reaching a disabled label.
	/// </summary>
	void OnDisable()
	{
		GjPlayer.levelScoreChangeEvent -= HandleScoreChangeEvent;
		MarkerHitDetector.OnSectionComplete -= HandleSectionCompleteEvent;
	}
}
