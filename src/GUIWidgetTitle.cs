/*
 * Grows the child transforms Title_Up and Title_Down vertically, from a y scale of zero to 95,
 * over m_scaleDuration seconds. Their original x and z scales are kept, and Reset restarts the
 * growth.
 */
using UnityEngine;

public class GUIWidgetTitle : MonoBehaviour 
{
	public float m_scaleDuration = 2;
	private const float m_destScaleY = 95.0f;
	private float m_scaleTimer;
    private Transform m_titleUp;
    private Transform m_titleDown;
	private Vector3 m_titleUpInitialScale;
	private Vector3 m_titleDownInitialScale;
	
	void Awake()
	{
		m_titleUp = transform.FindChild("Title_Up");
		m_titleDown = transform.FindChild("Title_Down");
        m_titleUpInitialScale = m_titleUp.localScale;
        m_titleUpInitialScale.y = 0;
        m_titleDownInitialScale = m_titleDown.localScale;
        m_titleDownInitialScale.y = 0;
        m_titleUp.localScale = m_titleUpInitialScale;
        m_titleDown.localScale = m_titleDownInitialScale;
	}
	// Update is called once per frame
	void Update ()
	{
		// Example: with a duration of 2, after 1 s the value of s is 0.5 and both y scales are
		// 47.5. The last step can overshoot 95 slightly, because the timer can pass the duration
		// before this check stops it.
		if (m_scaleTimer < m_scaleDuration)
		{
			m_scaleTimer += Time.deltaTime;

			var s = m_scaleTimer / m_scaleDuration;
            m_titleUpInitialScale.y = s * m_destScaleY;
            m_titleUp.localScale = m_titleUpInitialScale;
            m_titleDownInitialScale.y = s * m_destScaleY;
            m_titleDown.localScale = m_titleDownInitialScale;
		}
	}

    public void Reset()
    {
        m_scaleTimer = 0;
    }
}
