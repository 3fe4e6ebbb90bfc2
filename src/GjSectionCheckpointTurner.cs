/*
 * Fires the same animator trigger on both the real and the fantasy checkpoint sprites. While
 * enabled, it sends the "Pass" trigger whenever a section completes.
 */
using UnityEngine;

public class GjSectionCheckpointTurner : MonoBehaviour {
	
	[SerializeField]
	Animator m_spriteAnimReal;

	[SerializeField]
	Animator m_spriteAnimFantasy;

	void OnEnable()
	{
		MarkerHitDetector.OnSectionComplete += HandleOnSectionComplete;
	}

	void HandleOnSectionComplete()
	{
		PlayAnim("Pass");
	}

	void OnDisable()
	{
		MarkerHitDetector.OnSectionComplete -= HandleOnSectionComplete;
	}

	/// <summary>
	/// Both animators must be assigned; the string is passed straight through as the trigger name.
	/// </summary>
	public void PlayAnim(string animSubstring)
	{
		m_spriteAnimReal.SetTrigger(animSubstring);
		m_spriteAnimFantasy.SetTrigger(animSubstring);
	}
}
