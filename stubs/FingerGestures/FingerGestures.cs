// Stand-in for the FingerGestures touch plug-in: the start raises gestures here and they are sent to this object's listeners.
using UnityEngine;

public class FingerGestures : MonoBehaviour
{
    public class Finger
    {
        public GameObject Selection;
    }

    [System.Flags]
    public enum SwipeDirection
    {
        None = 0,
        Right = 1,
        Left = 2,
        Up = 4,
        Down = 8,
        UpperLeftDiagonal = 16,
        UpperRightDiagonal = 32,
        LowerRightDiagonal = 64,
        LowerLeftDiagonal = 128,
        Vertical = Up | Down,
        Horizontal = Right | Left,
        Cross = Vertical | Horizontal,
        UpperDiagonals = UpperLeftDiagonal | UpperRightDiagonal,
        LowerDiagonals = LowerLeftDiagonal | LowerRightDiagonal,
        Diagonals = UpperDiagonals | LowerDiagonals,
        All = Cross | Diagonals,
    }

    /// <summary>
    /// Has no effect in this stub; in FingerGestures it keeps the object alive across scene loads.
    /// </summary>
    public bool makePersistent = true;

    public void RaiseTap(Vector2 position)
    {
        gameObject.SendMessage("OnTap", new TapGesture { Position = position });
    }

    public void RaiseSwipe(SwipeDirection direction, Vector2 startPosition)
    {
        gameObject.SendMessage("OnSwipe", new SwipeGesture { Direction = direction, StartPosition = startPosition });
    }

    public void RaisePinch(Vector2 startPosition, Vector2 position)
    {
        // Each pinch arrives as one Ended gesture, with no Started or Updated phases before it.
        gameObject.SendMessage("OnPinch", new PinchGesture { Phase = ContinuousGesturePhase.Ended, StartPosition = startPosition, Position = position });
    }

    public void RaiseFingerDown(GameObject selection)
    {
        gameObject.SendMessage("OnFingerDown", new FingerEvent { Selection = selection });
    }
}
