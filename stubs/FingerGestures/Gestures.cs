// Stand-in for the FingerGestures touch plug-in's event and gesture data.
using UnityEngine;

public enum ContinuousGesturePhase
{
    None,
    Started,
    Updated,
    Ended,
}

public class FingerEvent
{
    public GameObject Selection { get; set; }

    public static implicit operator FingerGestures.Finger(FingerEvent e)
    {
        return e == null ? null : new FingerGestures.Finger { Selection = e.Selection };
    }
}

public class TapGesture
{
    public Vector2 Position { get; set; }
}

public class SwipeGesture
{
    public FingerGestures.SwipeDirection Direction { get; set; }
    public Vector2 StartPosition { get; set; }
}

public class PinchGesture
{
    public ContinuousGesturePhase Phase { get; set; }
    public Vector2 StartPosition { get; set; }
    public Vector2 Position { get; set; }
}
