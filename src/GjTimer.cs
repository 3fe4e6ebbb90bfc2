using UnityEngine;

/// <summary>
/// A countdown in milliseconds that callers advance by hand with Tick; zero or less counts as
/// expired.
/// </summary>
public class GjTimer
{
    private float m_ms = 0.0f;
    
    public bool Tick(float milliseconds)
    {
        m_ms -= milliseconds;
       
        // e.g. with 10 ms left, a 16 ms tick leaves -6, so the timer resets to 0 and returns true;
        // with exactly 0 left after a tick it returns false, though HasExpired is then true.
        if (GetTimeLeft() < 0)
        {
            Reset();
            return true;
        }
        return false;
    }

    public bool HasExpired()
    {
        return m_ms <= 0;
    }

    public void Reset()
    {
        m_ms = 0;
    }

    public void Set(float milliseconds)
    {
        m_ms = milliseconds;
    }

    public void Add(float milliseconds)
    {
        m_ms += milliseconds;
    }

    public void Subtract(float milliseconds)
    {
        m_ms -= milliseconds;
    }

    public float GetTimeLeft()
    {
        return m_ms;
    }
}
