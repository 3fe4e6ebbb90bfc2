/*
 * Scales a start vector by values read off an AnimationCurve as time passes, giving callers an
 * eased vector each frame. StartAnim stores the curve, the start vector and the duration. Each
 * Step maps elapsed time over duration onto the curve's key-time span, finds the first key at or
 * past that point, and linearly blends the values of the previous and current keys. Only key
 * values are blended, never the curve's tangents. Stop and Reset end playback, after which Step
 * keeps returning the start vector times the current key's value.
 */
using UnityEngine;

public class GjAnimationCurveInterpolator
{        
    private float m_animTime = 0;
    private float m_animCurrentTime = 0;
    

    /// <summary>
    /// The pair of keys the curve position lies between; m_prevKeyf only moves forward when the key
    /// index changes.
    /// </summary>
    private Keyframe m_currKeyf;
    private int m_currKeyfIndex;
    private Keyframe m_prevKeyf;


    private AnimationCurve m_curve = null;
    public bool IsAnimPlaying
    {
        // Becomes false once elapsed time reaches the duration, so Stop and Reset both end
        // playback.
        get {return m_animCurrentTime < m_animTime;}
    }

    private Vector3 m_v3Start = Vector3.zero;

    public void StartAnim(AnimationCurve curve, Vector3 start, float time)
    {
        m_curve = curve;

        m_v3Start = start;
        m_animTime = time;
        m_animCurrentTime = 0;


        //-1 MEANS go for last key, ie. all time is used to go through the last key ie. is outside range.
        m_currKeyfIndex = GetCurrentKeyframe();
        if(m_currKeyfIndex == -1)
        {
            m_currKeyfIndex = 0;
        }
        m_currKeyf = m_curve.keys[m_currKeyfIndex];

        // Previous and current start on the same key; they separate once Step finds a later key
        // index.
        m_prevKeyf = m_currKeyf;
    }

    public void Reset()
    {
        m_animCurrentTime = 0;
        m_animTime = 0;
    }

    public void Stop()
    {
        m_animCurrentTime = m_animTime;
    }

    int GetCurrentKeyframe()
    {
        //get current (horizontal)position we should be on curve
        Keyframe lastFrame = m_curve.keys[m_curve.keys.Length-1];//find final frame to convert from one timescale to another
        Keyframe startFrame = m_curve.keys[0];//start frame


        // The fraction of the duration elapsed, clamped to 0–1, is mapped onto the curve's
        // key-time span; e.g. keys at times 0 and 2 with 0.5 s of a 1 s run give curve time 1, and
        // the first key with time ≥ 1 is returned.
        float linAnimNow = Mathf.Clamp01(m_animCurrentTime / m_animTime);

        for (int i = 0; i < m_curve.keys.Length; i++)
        {
            Keyframe key = m_curve.keys[i];
            float curvedAnimNow = Mathf.Lerp(startFrame.time, lastFrame.time, linAnimNow);
            if (curvedAnimNow <= key.time)
            {
                return i;
            }
        }

        // Only reached when no key time is at or past the mapped point.
        return -1;
    }

    public Vector3 Step(float deltaTime)
    {
        // The key index is looked up before time advances, so the keys used come from the previous
        // step's time.
        int newKeyfIndex = GetCurrentKeyframe();
        Keyframe tmpKeyf = m_curve.keys[0];
        if (newKeyfIndex == -1)
        {
            tmpKeyf = m_curve.keys[m_curve.keys.Length - 1];
        }
        else
        {
            tmpKeyf = m_curve.keys[newKeyfIndex];
        }
        if (newKeyfIndex != m_currKeyfIndex)
        {
           
            m_prevKeyf = m_currKeyf;
            m_currKeyf = tmpKeyf;
            m_currKeyfIndex = newKeyfIndex;
        }

        //if we arent animating then set to final keyframe
        if (!IsAnimPlaying)
        {

            // After playback ends, returns the start vector scaled by the last chosen key's value;
            // e.g. (10,0,0) with a final key value of 0 gives zero.
            return m_v3Start * m_currKeyf.value;
        }

        m_animCurrentTime += deltaTime;
       
        Keyframe lastFrame = m_curve.keys[m_curve.keys.Length - 1];//find final frame to convert from one timescale to another
        Keyframe startFrame = m_curve.keys[0];//start frame

        //get current (horizontal)position we should be on curve
        float linAnimNow = Mathf.Clamp01(m_animCurrentTime / m_animTime);
        float curvedAnimNow = Mathf.Lerp(startFrame.time, lastFrame.time, linAnimNow);
        //find factor that player momentum keyframe is between at this point on curve.        
        float playerMomentumkeyLerp = (curvedAnimNow - m_prevKeyf.time) / (m_currKeyf.time - m_prevKeyf.time);

        // When the two key times differ by zero the quotient can be infinite, and then the start
        // vector is returned unscaled.
        if (float.IsInfinity(playerMomentumkeyLerp))
        {            
            return m_v3Start * 1.0f;
        }
        else
        {            
            return m_v3Start * Mathf.Lerp(m_prevKeyf.value, m_currKeyf.value, playerMomentumkeyLerp);            
        }
    }
}
