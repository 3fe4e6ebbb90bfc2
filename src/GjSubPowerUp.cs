/*
 * Child visual of a power-up. On first enable it adds a ping-pong TweenScale between scale 1 and
 * 1.1 in x and y, lasting 0.2 s. On collection it hides the renderers it gathered.
 */
using UnityEngine;

public class GjSubPowerUp: MonoBehaviour
{
    private Renderer[] m_renderers;

    private TweenScale m_tweenScale;

    void Awake()
    {
        // Gathers active renderers on this object and its children.
        m_renderers = GetComponentsInChildren<Renderer>();
    }

    private static Vector3 sourceScaleReal = new Vector3(1, 1, 1);
    private static Vector3 sourceScaleFantasy = new Vector3(1, 1, 1);

    private static Vector3 destScaleReal = new Vector3(1.1f, 1.1f, 1);
    private static Vector3 destScaleFantasy = new Vector3(1.1f, 1.1f, 1);

    void OnEnable()
    {
        // The null check means the tween is added only once, however often the object is enabled.
        if (m_tweenScale == null)
        {
            //add in script for tweening scale
            m_tweenScale = gameObject.AddComponent<TweenScale>();
            // The check is case-sensitive; only a name containing lower-case "fantasy" picks the
            // fantasy scales.
            if (name.Contains("fantasy"))
            {
                m_tweenScale.from = sourceScaleFantasy;
                m_tweenScale.to = destScaleFantasy;
            }
            else
            {
                m_tweenScale.from = sourceScaleReal;
                m_tweenScale.to = destScaleReal;
            }
            m_tweenScale.style = UITweener.Style.PingPong;
            m_tweenScale.duration = 0.2f;
            // A random start delay of up to 0.2 s keeps multiple power-ups from pulsing in step.
            m_tweenScale.delay = UnityEngine.Random.Range(0.0f, 0.2f);
        }
    }

    public void OnCollect()
    {
        //turn off renderers
        foreach (Renderer renderer in m_renderers)
        {
            renderer.enabled = false;
        }
    }
}
