/*
 * Keeps a single instance in the static field, destroying any later duplicates. Fires the
 * RealToFantasy or FantasyToReal animator trigger whenever a flip is reported.
 */
using UnityEngine;

public class GjAmbientAudioManager : MonoBehaviour
{
    public static GjAmbientAudioManager instance = null;

    private Animator m_animator;

    void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;

        m_animator = GetComponent<Animator>();
    }

    public void OnFlip(bool isFlipped)
    {
        m_animator.SetTrigger(isFlipped ? "RealToFantasy" : "FantasyToReal");
    }
}
