/*
 * Keeps a UILabel showing the player's high score. It rewrites the label every frame and on
 * profile reset through the static event, which OnDestroy unsubscribes.
 */
using UnityEngine;

public class GjHighScoreLabeller : MonoBehaviour
{
    private UILabel m_label;

    void Awake()
    {
        m_label = GetComponent<UILabel>();
        GjGameProgressManager.OnProfileReset += UpdateDisplay;
    }

    void OnDestroy()
    {
        GjGameProgressManager.OnProfileReset -= UpdateDisplay;
    }

    void Update()
    {
        UpdateDisplay();
    }

    private void UpdateDisplay()
    {
        m_label.text = string.Empty + GjPlayer.highScore;
    }
}
