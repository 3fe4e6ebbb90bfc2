/*
 * Sets this object's label to the quip that matches the current level score, each time the object
 * is enabled.
 */
using UnityEngine;

public class GjResultsQuipLabeller : MonoBehaviour
{
	[System.Serializable]
	public class Quip
	{
		[SerializeField]
		public int scoreThreshold;
		[SerializeField]
		public string quip;
	}
			
	[SerializeField]
	private Quip[] m_quips;
	
	private UILabel m_label;
				
	void OnEnable()
	{
		int score = GjPlayer.levelScore;
		m_label = GetComponent<UILabel>();
		
		// Scans from the end, so the last entry whose threshold is at or below the score wins. For
		// example, thresholds 0, 100 and 500 with a score of 250 pick 100. If no entry matches,
		// the label keeps its text.
		for (int i = m_quips.Length - 1; i >= 0; i--)
		{
			Quip quip = m_quips[i];
			if (score >= quip.scoreThreshold)
			{
				m_label.text = quip.quip;
				break;
			}
		}
	}
}
