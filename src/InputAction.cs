/*
 * Tags a component with Jump, Duck or None, defaulting to None.
 */
using UnityEngine;

public class InputAction : MonoBehaviour {

    public enum ActionType { Jump, Duck, None};

    public ActionType actionType = ActionType.None;
}
