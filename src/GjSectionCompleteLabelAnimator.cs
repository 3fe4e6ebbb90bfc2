/*
 * Chains a fade-in tween into a fade-out tween, then passes itself to an optional listener.
 */
using System;
using UnityEngine;

public class GjSectionCompleteLabelAnimator : MonoBehaviour
{
    public UITweener m_FadeInTweener;
    public UITweener m_FadeOutTweener;

	public Action<GjSectionCompleteLabelAnimator> OnAnimationFinished;
	
	void Start () 
    {
        m_FadeInTweener.PlayForward();
	}
	
	/// <summary>
	/// Nothing in this class calls the two finish handlers; the chain only advances when the tweens
	/// invoke them.
	/// </summary>
	public void OnFadeInAnimationFinished()
    {
        m_FadeOutTweener.PlayForward();
    }

    /// <summary>
    /// The null check lets the label finish with no listener attached.
    /// </summary>
    public void OnFadeOutAnimationFinished()
    {
        if (OnAnimationFinished != null)
		{
			OnAnimationFinished(this);
		}
    }
}
