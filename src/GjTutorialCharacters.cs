using UnityEngine;

/// <summary>
/// Handles highlighting the time based on index
/// </summary>
public class GjTutorialCharacters : MonoBehaviour 
{
    [SerializeField]
    private SpriteRenderer[] m_realChars;
    [SerializeField]
    private SpriteRenderer[] m_fantasyChars;

    private float m_timer = 0;

    private int m_realIndex = 0;
    private int m_fantasyIndex = 0;

    [SerializeField]
    private float m_timeBetweenHighlights = 0.35f;

    void Awake()
    {
        SetAlpha(true, 1.0f, m_realIndex);
        SetAlpha(false, 1.0f, m_fantasyIndex);
    }

    void Update()
    {
        //count until it's to switch indexes getting the next char to disolve in
        m_timer += Time.unscaledDeltaTime;
        if (m_timer > m_timeBetweenHighlights)
        {
            SetAlpha(true, 0.5f, m_realIndex);
            SetAlpha(false, 0.5f, m_fantasyIndex);

            m_realIndex++;
            m_fantasyIndex++;

            m_realIndex = m_realIndex % m_realChars.Length;
            m_fantasyIndex = m_fantasyIndex % m_fantasyChars.Length;

            SetAlpha(true, 1.0f, m_realIndex);
            SetAlpha(false, 1.0f, m_fantasyIndex);

            m_timer = 0;
        }
    }

    /// <summary>
    /// sets the alpha of the character on the real or fantasy side of the char map
    /// </summary>
    /// <param name="real"></param>
    /// <param name="alpha"></param>
    /// <param name="index"></param>
    private void SetAlpha(bool real, float alpha, int index)
    {
        SpriteRenderer sr = real ? m_realChars[index] : m_fantasyChars[index];
        Color col = sr.color;
        col.a = alpha;
        sr.color = col;
    }
}
