/*
 * Drives a three-step visual countdown. StartCountdown shows sprite 3, Update steps down to 2, 1
 * and then none at a fixed interval, and StopCountdown hides everything and fires the stored
 * callback. The countdown only advances while m_shouldCountdown is set, which Awake ties to
 * m_startOnAwake.
 */
using UnityEngine;

public class GjCountdowner : MonoBehaviour {

    [SerializeField]
    private GameObject m_sprite_3;
    [SerializeField]
    private GameObject m_sprite_2;
    [SerializeField]
    private GameObject m_sprite_1;

    [SerializeField]
    private float m_durationTime = 8f;
    [SerializeField]
    private bool m_startOnAwake = true;

    /// <summary>
    /// Unscaled seconds spent on the current digit, reset at every step.
    /// </summary>
    private float m_timer;
    public System.Action m_onFinishFn;

    private bool m_shouldCountdown = true;
    private int m_current = 3;

    private void Awake()
    {
        m_shouldCountdown = m_startOnAwake;
        if (m_startOnAwake)
        {
            StartCountdown();
        }   
    }

    public void StartCountdown(System.Action onFinishFn = null)
    {
        m_timer = 0;
        m_shouldCountdown = true;
        m_current = 3;
        m_onFinishFn = onFinishFn;

        Set(3);
    }

    public void StopCountdown()
    {
        m_timer = 0;
        m_shouldCountdown = false;
        m_current = 3;
        Set(0);
        if (m_onFinishFn != null)
        {
            m_onFinishFn();
        }
    }

    /// <summary>
    /// Hides all three sprites first so at most one is visible; any other value, such as 0, leaves
    /// all hidden.
    /// </summary>
    void Set(int n)
    {
        m_sprite_3.SetActive(false);
        m_sprite_2.SetActive(false);
        m_sprite_1.SetActive(false);

        switch (n)
        {
            case 3:
                m_sprite_3.SetActive(true);
                break;
            case 2:
                m_sprite_2.SetActive(true);
                break;
            case 1:
                m_sprite_1.SetActive(true);
                break;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (m_shouldCountdown)
        {
            // Unscaled time keeps the countdown running when the game's time scale is slowed or
            // zero.
            m_timer += Time.unscaledDeltaTime;
            // Each digit lasts a third of the total. With the default 8 seconds, 3 shows for about
            // 2.67 s, then 2, then 1, and the fourth step reaches 0 and ends the countdown.
            if (m_timer >= m_durationTime / 3f)
            {
                Set(m_current -= 1);
                m_timer = 0;
                if (m_current <= 0)
                {
                    StopCountdown();
                }
            }
        }
    }
}
