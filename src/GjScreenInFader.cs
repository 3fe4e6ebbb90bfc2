using UnityEngine;

// Plays its fade-in tween once each time canShowFade is set, then clears the flag.
public class GjScreenInFader : MonoBehaviour
{
    public static bool canShowFade = false;

    private UITweener m_tweener;

    void Awake()
    {
        m_tweener = GetComponent<UITweener>();
    }

    void Update()
    {
        if (canShowFade)
        {
            canShowFade = false;
            m_tweener.ResetToBeginning();
            m_tweener.PlayForward();
        }
    }
}
