// Stand-in for the NGUI plug-in's tweens: they move a factor over unscaled time and apply it (TweenScale to the local scale).
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Style
    {
        Once,
        Loop,
        PingPong,
    }

    public Style style = Style.Once;
    public float duration = 1f;
    public float delay = 0f;
    public List<Action> onFinished = new List<Action>();

    private float m_factor;
    private float m_direction = 1f;
    private float m_waited;

    public float tweenFactor
    {
        get { return m_factor; }
        set
        {
            m_factor = Mathf.Clamp01(value);
            OnUpdate(m_factor, false);
        }
    }

    public void PlayForward()
    {
        m_direction = 1f;
        enabled = true;
    }

    public void PlayReverse()
    {
        m_direction = -1f;
        enabled = true;
    }

    public void ResetToBeginning()
    {
        m_waited = 0f;
        m_factor = m_direction > 0f ? 0f : 1f;
        OnUpdate(m_factor, false);
    }

    void Update()
    {
        // Always unscaled time in this stub, while NGUI's tweener follows its ignoreTimeScale
        // setting.
        float delta = Time.unscaledDeltaTime;
        if (m_waited < delay)
        {
            m_waited += delta;
            return;
        }
        m_factor += (duration > 0f ? delta / duration : 1f) * m_direction;

        if (style == Style.Loop)
        {
            m_factor -= (float)Math.Floor(m_factor);
        }
        else if (style == Style.PingPong)
        {
            if (m_factor > 1f)
            {
                m_factor = Mathf.Clamp01(2f - m_factor);
                m_direction = -1f;
            }
            else if (m_factor < 0f)
            {
                m_factor = Mathf.Clamp01(-m_factor);
                m_direction = 1f;
            }
        }
        else if ((m_direction > 0f && m_factor >= 1f) || (m_direction < 0f && m_factor <= 0f))
        {
            m_factor = Mathf.Clamp01(m_factor);
            OnUpdate(m_factor, true);
            enabled = false;
            foreach (Action callback in new List<Action>(onFinished))
            {
                callback();
            }
            return;
        }
        OnUpdate(m_factor, false);
    }

    protected abstract void OnUpdate(float factor, bool isFinished);
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        transform.localScale = Vector3.Lerp(from, to, factor);
    }
}
