/*
 * Prompt uses the countdowner of the most recently awoken instance, so such an instance must exist
 * before the call; isPrompting stays true from the call until the countdown's callback hides the
 * countdowner again and runs the given action.
 */
using UnityEngine;

// Shows the 3-2-1 countdown before play resumes and runs the given action when it ends.
public class GjResumePrompter : MonoBehaviour
{
    public static bool isPrompting = false;

    private static GjResumePrompter s_instance = null;

    [SerializeField]
    private GjCountdowner m_countdowner;

    void Awake()
    {
        s_instance = this;
        m_countdowner.gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        if (s_instance == this)
        {
            s_instance = null;
            isPrompting = false;
        }
    }

    public static void Prompt(System.Action onCountdownFinished)
    {
        isPrompting = true;
        GjCountdowner countdowner = s_instance.m_countdowner;
        countdowner.gameObject.SetActive(true);
        countdowner.StartCountdown(() =>
        {
            // Cleared before the action runs, so the action itself can start another prompt.
            isPrompting = false;
            countdowner.gameObject.SetActive(false);
            onCountdownFinished();
        });
    }
}
