/*
 * Lets a tap skip an intro. A skip jumps legacy Animation states and child Animators to their end,
 * then reports the finish to the game manager one second later. If the animation ends on its own
 * first, OnAnimationFinished reports it instead. Both paths unsubscribe from taps.
 */
using UnityEngine;

public class GjSkipIntroAnimation : MonoBehaviour
{
	bool mSkipped = false;

	void Start()
	{
		GestureEventsBroadcaster.Instance.OnTapGesture += OnSkipAnimation;
	}

	void OnDestroy()
	{
		// The broadcaster may already be null during teardown, so the unsubscribe is guarded.
		if(GestureEventsBroadcaster.Instance != null)
		{
			GestureEventsBroadcaster.Instance.OnTapGesture -= OnSkipAnimation;
		}
	}

	public void OnSkipAnimation(object sender, TapGestureEventArgs args)
	{
		// a second tap while the skip is under way changes nothing
		if(mSkipped)
		{
			return;
		}

		Animation anim = GetComponent<Animation>();

		if(anim != null)
		{
			foreach (AnimationState animState in anim)
			{
				animState.normalizedTime = 1.0f;
			}
		}

		Animator[] animators = GetComponentsInChildren<Animator>();
		foreach(Animator animator in animators)
		{
			// Moves each Animator to the length of its current layer-0 state, which is that
			// state's end.
			animator.SetTime(animator.GetCurrentAnimatorStateInfo(0).length);
		}

		mSkipped = true;
		
		// mSkipped stays true during this one-second delay, so an OnAnimationFinished call
		// arriving meanwhile does not report a second time.
		Invoke("OnAnimationSkipped", 1.0f);
	}

	public void OnAnimationSkipped()
	{
		GjGameManager.Instance.OnPrefabAnimationFinished();
		mSkipped = false;
		GestureEventsBroadcaster.Instance.OnTapGesture -= OnSkipAnimation;
	}

	public void OnAnimationFinished()
	{
		if(!mSkipped)
		{
			GjGameManager.Instance.OnPrefabAnimationFinished();
			GestureEventsBroadcaster.Instance.OnTapGesture -= OnSkipAnimation;
		}
	
	}
}
