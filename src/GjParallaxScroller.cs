/*
 * Holds the scroll speed the parallax system moves by each frame and eases changes to it. Start
 * records the inspector speed as the original and registers this scroller on GjParallax.Instance.
 * Each Update passes scrollVector times frame time to GjParallax.Scroll, first replacing
 * scrollVector with the interpolator's output while an ease is playing. SetNewSpeed starts an ease
 * shaped by one of three curves, while RestoreOriginalSpeed and MultiplyScrollSpeed set the speed
 * at once and end any ease.
 */
using UnityEngine;

public class GjParallaxScroller : MonoBehaviour
{
    public AnimationCurve stumbleCurve;
    public AnimationCurve deathAnimCurve;    
    public AnimationCurve linearCurve;

    private Vector2 originalScrollVector;

    //This is the only variable that a parallax element that wants to move objects
    //positions accross a frame would read
    public Vector2 scrollVector = Vector2.one;

    private GjAnimationCurveInterpolator m_curveInterpolator = new GjAnimationCurveInterpolator();

    public enum SpeedInterpCurve
    {
        Linear,
        DeathCurve,
        StumbleCurve
    }
	
    void OnEnable()
    {
    }

	void Start ()
    {
        originalScrollVector = scrollVector;
        GjParallax.Instance.ScrollerScript = this;
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (m_curveInterpolator.IsAnimPlaying)
        {
            // The interpolator returns the vector captured when the ease started, scaled by the
            // curve value, so the curve values act as multipliers of that speed.
            scrollVector = (Vector2)m_curveInterpolator.Step(Time.deltaTime);
        }

        GjParallax.Scroll(scrollVector * Time.deltaTime);
	}

    public void SetNewSpeed(Vector2 speed, SpeedInterpCurve curve, float time)
    {
        AnimationCurve selectedCurve;
        
        switch(curve)
        {
            case SpeedInterpCurve.Linear:
            {
                selectedCurve = linearCurve;
            }
            break;
            
            case SpeedInterpCurve.DeathCurve:
            {
                selectedCurve = deathAnimCurve;
            }
            break;

            case SpeedInterpCurve.StumbleCurve:
            {
                selectedCurve = stumbleCurve;
            }
            break;

            default:
            {
                selectedCurve = linearCurve;
            }
            break;
        }

        // The speed argument only decides whether an ease starts; the resulting speeds come from
        // the current vector times the curve values, e.g. a current (4,0) with a curve ending at
        // value 0.5 eases to (2,0).
        if(speed != this.scrollVector)
            m_curveInterpolator.StartAnim(selectedCurve, scrollVector.ToVector3(), time);
    }
	

    public void RestoreOriginalSpeed()
    {
        scrollVector = originalScrollVector;
        // Reset zeroes the duration, so IsAnimPlaying turns false and Update stops overwriting the
        // restored speed.
        m_curveInterpolator.Reset();
    }

    public void DoubleSpeedForSaveMe()
    {
        MultiplyScrollSpeed(2.0f);
    }

    public void MultiplyScrollSpeed(float multiplier)
    {
        scrollVector = originalScrollVector * multiplier;
        // The multiplier applies to the original speed, not the current one, e.g. original (5,0)
        // times 2 gives (10,0); Stop ends any running ease so Update keeps this value.
        m_curveInterpolator.Stop();
    }
}
