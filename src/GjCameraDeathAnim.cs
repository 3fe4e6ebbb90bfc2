/*
 * Plays a death animation that slides the cameras, a mask object and a ground transform toward a
 * target x, shakes them, zooms the cameras and slows game time. Animation curves drive all of it
 * over mAnimDuration unscaled seconds. Start records each transform's local position and each
 * camera's orthographic size in parallel arrays; DoPlay interpolates from these values and Reset
 * restores them. The T and R keys call Play and Reset directly.
 */
using UnityEngine;
using System.Collections;
using GameJolt.APIFramework;

public class GjCameraDeathAnim : MonoBehaviour {

	public Camera[] mCameras;
	public Transform mMaskObjectTr;
	public Transform mGroundTr;
	public Transform mTargetPosition;
	public float mAnimDuration;
	public float mTargetPositionOffset = -100;
	public float mTimeSlowTarget;
	public float mTargetZoomPercent;
	public float shakeAmount = 7;

	private float[] mInitialCameraSizes;
	private Vector3[] mInitialPositions;
	private Transform[] mAnimationTranforms;

	private float mAnimTime;
    private float mPreAnimationTimeScale;

	public AnimationCurve mPositionCurve;
	public AnimationCurve mZoomCurve;
	public AnimationCurve mTimeSlowCurve;

    private bool m_hasStarted;

	void Awake () 
	{
		// Layout: cameras first, then the mask at Length-2 and the ground at Length-1.
		mInitialPositions = new Vector3[mCameras.Length + 2];
		mInitialCameraSizes = new float[mCameras.Length];
		mAnimationTranforms = new Transform[mCameras.Length + 2];
        mPreAnimationTimeScale = GjTime.timeScale;
	}

	void Start()
	{
		for(int i=0;i<mCameras.Length;i++)
		{
			var cam = mCameras[i];
			mInitialPositions[i] = cam.transform.localPosition;
			mInitialCameraSizes[i] = cam.orthographicSize;
			mAnimationTranforms[i] = cam.transform;
		}

		mInitialPositions[mInitialPositions.Length-2] = mMaskObjectTr.localPosition;
		mAnimationTranforms[mAnimationTranforms.Length-2] = mMaskObjectTr;

		mInitialPositions[mInitialPositions.Length-1] = mGroundTr.localPosition;
		mAnimationTranforms[mAnimationTranforms.Length-1] = mGroundTr;

        m_hasStarted = true;
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.T))
		{
			Play();
		}
		else if (Input.GetKeyDown(KeyCode.R))
		{
			Reset();
		}
	}

	public void Play()
	{
		// Stopping by name first means a repeated Play restarts the animation instead of running
		// two coroutines that fight over positions.
		StopCoroutine("DoPlay");
		StartCoroutine("DoPlay");
	}

	public void Reset()
    {
        // Before Start runs, the recorded positions are still all zero, so returning here avoids
        // moving everything to the origin.
        if (!m_hasStarted)
            return;

		for(int i=0;i<mCameras.Length;i++)
		{
			mCameras[i].transform.localPosition = mInitialPositions[i];
		}
        mMaskObjectTr.localPosition = mInitialPositions[mInitialPositions.Length-2];
        mGroundTr.localPosition = mInitialPositions[mInitialPositions.Length-1];
        for(int i=0;i<mCameras.Length;i++)
		{
			mCameras[i].orthographicSize = mInitialCameraSizes[i];
		}
	}
	IEnumerator DoPlay()
	{
		mAnimTime = 0;

        // The current scale is captured so the slowdown interpolates from the live value.
        mPreAnimationTimeScale = GjTime.timeScale;

		float perc=0;
		// The check happens before the step, so the last frame evaluates slightly past 1. For
		// example, a duration of 1 with time reaching 1.02 ends at perc 1.02. Transforms keep that
		// final shaken pose until Reset.
		while(perc <= 1)
		{
			// Unscaled time keeps the animation at its own speed while it lowers the time scale.
			mAnimTime += Time.unscaledDeltaTime;

			perc = mAnimTime / mAnimDuration;

			float posPerc = mPositionCurve.Evaluate( perc );
			for( int i=0;i<mAnimationTranforms.Length;i++)
			{
				Vector3 newPos = mInitialPositions[i];
				newPos.x = Mathf.Lerp(mInitialPositions[i].x , mTargetPosition.localPosition.x + mTargetPositionOffset,posPerc);
                newPos += Random.insideUnitSphere * shakeAmount;
				mAnimationTranforms[i].localPosition = newPos;
			}

			float zoomPerc = mZoomCurve.Evaluate( perc );
			for( int i=0;i<mCameras.Length;i++)
			{
				// Example: size 5 with a zoom percent of 0.8 reaches 4 when the zoom curve gives
				// 1.
				mCameras[i].orthographicSize = Mathf.Lerp(mInitialCameraSizes[i] , mInitialCameraSizes[i] * mTargetZoomPercent,zoomPerc);
			}

			// The time scale is not restored when the loop ends; it stays at the last evaluated
			// value.
			GjTime.timeScale = Mathf.Lerp(mPreAnimationTimeScale, mTimeSlowTarget, mTimeSlowCurve.Evaluate( perc ));
			yield return null;
		}

	}
}
