// Stand-in for the NGUI plug-in's controls (button, toggle, progress bar, grid) and NGUITools: they keep state and place children; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
    public enum State
    {
        Normal,
        Hover,
        Pressed,
        Disabled,
    }

    protected State m_state = State.Normal;

    public State state
    {
        get { return m_state; }
    }
}

public class UIButton : UIButtonColor
{
    public void SetState(UIButtonColor.State state, bool immediate)
    {
        // Only the state is stored and immediate is ignored; no colour changes, unlike NGUI, which
        // tweens the button's colour to match the state.
        m_state = state;
    }
}

public class UIProgressBar : MonoBehaviour
{
    private float m_value = 1f;

    public float alpha = 1f;

    public float value
    {
        get { return m_value; }
        set { m_value = Mathf.Clamp01(value); }
    }
}

public class UIToggle : MonoBehaviour
{
    public static UIToggle current;

    public UIWidget activeSprite;
    public List<Action> onChange = new List<Action>();

    private bool m_value;

    public bool value
    {
        get { return m_value; }
        set
        {
            if (m_value == value)
            {
                return;
            }
            m_value = value;
            if (activeSprite != null)
            {
                activeSprite.alpha = value ? 1f : 0f;
            }
            current = this;
            foreach (Action callback in new List<Action>(onChange))
            {
                callback();
            }
            current = null;
        }
    }

    public void OnClick()
    {
        value = !value;
    }
}

public class UIGrid : MonoBehaviour
{
    public float cellHeight = 100f;

    public void Reposition()
    {
        for (int i = 0; i < transform.childCount; ++i)
        {
            // Always a single column running down from the grid's origin, ignoring the
            // arrangement, cell width and sorting that NGUI's UIGrid honours.
            transform.GetChild(i).localPosition = new Vector3(0f, -i * cellHeight, 0f);
        }
    }
}

public static class NGUITools
{
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject child = UnityEngine.Object.Instantiate(prefab) as GameObject;
        Transform t = child.transform;
        t.parent = parent.transform;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        child.layer = parent.layer;
        return child;
    }
}
