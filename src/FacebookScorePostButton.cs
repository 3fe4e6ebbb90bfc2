/*
 * Button that posts the player's high score to Facebook, asking for publish permission if it is
 * missing, then greys itself out and disables its collider, scale tween and swirl sprite.
 */
using UnityEngine;

public class FacebookScorePostButton : MonoBehaviour
{
    UIWidget m_widget;
    [SerializeField]
    BoxCollider m_collider;
    [SerializeField]
    TweenScale m_parentScale;
    [SerializeField]
    UISprite m_swirlySprite;

    void Awake()
    {
        m_widget = GetComponent<UIWidget>();
    }

    public void OnScorePostClick()
    {
        GjFacebookManager.PostScore(GjPlayer.highScore, true);
        SetButtonState(false);
    }

    void SetButtonState(bool on)
    {
        m_widget.alpha = on ? 1.0f : 0.5f;
        m_collider.enabled = on;

        // Resetting before the tween is disabled puts the parent back at its start scale instead
        // of freezing it partway through the animation.
        if (on == false)
            m_parentScale.ResetToBeginning();

        m_parentScale.enabled = on;
        m_swirlySprite.enabled = on;
    }
}
