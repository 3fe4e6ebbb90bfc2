/*
 * Singleton that plays one forward tween from its start and collects callbacks to run when it
 * ends. PlayFadeTween during a running fade only queues its callback. OnTweenFinish runs the whole
 * queue once and clears it, so a callback may start a new fade.
 */
using UnityEngine;
using System.Collections.Generic;

public class GjDarthFader : MonoBehaviour
{
    private UITweener m_tweener;

    public static GjDarthFader instance = null;

    private List<System.Action> m_onTweenFinish = new List<System.Action>();
    private bool isTweening = false;

    void Awake()
    {
        if(instance != null)
        {
            // A later copy destroys its whole GameObject, leaving the first fader as instance.
            Destroy(gameObject);
            return;
        }
        instance = this;
        m_tweener = GetComponent<UITweener>();
    }

    void OnDestroy()
    {
        if(instance == this)
        {
            instance = null;
        }
    }

    public void PlayFadeTween(System.Action onComplete)
    {
        m_onTweenFinish.Add(onComplete);

        if(!isTweening)
        {
            // Resetting the factor to zero makes each fade replay from the beginning instead of
            // resuming where the last one stopped.
            m_tweener.tweenFactor = 0.0f;
            m_tweener.PlayForward();

            isTweening = true;
        }
    }
    
    public void OnTweenFinish()
    {
        if(isTweening)
        {
            // a callback may start the next fade, which takes a fresh list
            List<System.Action> finished = new List<System.Action>(m_onTweenFinish);
            m_onTweenFinish.Clear();
            isTweening = false;
            foreach (var item in finished)
            {
                item();
            }
        }
    }
}
