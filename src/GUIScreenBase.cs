/*
 * Base screen class with empty virtual hooks for entering, updating and leaving.
 */
using UnityEngine;

public class GUIScreenBase : MonoBehaviour
{
    public virtual void OnScreenEnter() {}

    public virtual void OnScreenUpdate() {}

    public virtual void OnScreenExit() {}

}
