/*
 * Wraps tap, pinch, swipe and finger-down input in EventArgs types and rebroadcasts them as C#
 * events from one persistent MonoBehaviour. OnPinch fires only when a pinch has ended, and it
 * reports Up or Down by comparing the pinch's start and end y positions. OnSwipe ignores input
 * unless inputMode is Swipe or SwipeDoubleSided. In double-sided mode it mirrors the direction of
 * swipes that start in the lower half of the screen. Subscribers reach the component through the
 * static Instance.
 */
using UnityEngine;

public class FingerEventArgs : System.EventArgs
{
	public FingerEventArgs(FingerEvent e)
	{
		fe = e;
	}
	
	public FingerEvent fe
	{
		get;
		private set;
	}
}

public class TapGestureEventArgs : System.EventArgs
{
	public TapGestureEventArgs(TapGesture g)
	{
		gesture = g;
	}
	
	public TapGesture gesture
	{
		get;
		private set;
	}
}

public class PinchGestureEventArgs : System.EventArgs
{
	public GestureDirection dir;
	
	public PinchGestureEventArgs(PinchGesture g, GestureDirection dir)
	{
		gesture = g;
		this.dir = dir;
	}
	
	public PinchGesture gesture
	{
		get;
		private set;
	}
}

public class SwipeGestureEventArgs : System.EventArgs
{
	public GestureDirection dir;
	
	public SwipeGestureEventArgs(SwipeGesture g, GestureDirection dir)
	{
		gesture = g;
		this.dir = dir;
	}
	
	public SwipeGesture gesture
	{
		get;
		private set;
	}
}

public class GestureEventsBroadcaster : MonoBehaviour
{
    public InputMode inputMode;
	public delegate void TapGestureEventDelegate(object sender, TapGestureEventArgs args);
	public delegate void PinchGestureEventDelegate(object sender, PinchGestureEventArgs args);
	public delegate void SwipeGestureEventDelegate(object sender, SwipeGestureEventArgs args);
	public delegate void FingerEventDelegate(object sender, FingerEventArgs args);
	
	public static GestureEventsBroadcaster Instance{get; private set;}
	
	
	void Awake()
	{
		// A later copy destroys its own GameObject, and the first instance survives scene loads,
		// so subscribers keep one broadcaster.
		if (Instance != null && Instance != this)
			Destroy(gameObject);
		else
		{
			Instance = this;
			DontDestroyOnLoad(gameObject);
		}
	}
	
	public event TapGestureEventDelegate OnTapGesture;
	public void OnTap(TapGesture g)
	{
		// Each On* method checks for subscribers first; with none, the gesture is dropped.
		if (OnTapGesture != null)
			OnTapGesture(this, new TapGestureEventArgs(g));
	}
	
	public event PinchGestureEventDelegate OnPinchGesture;
	public void OnPinch(PinchGesture g)
	{
		// Pinches that are still in progress or cancelled are ignored.
		if (g.Phase == ContinuousGesturePhase.Ended)
		{
			if(OnPinchGesture != null)
			{
				GestureDirection pinchDir = GestureDirection.None;
				
				GjDebug.Log("Pinch StartPos: " + g.StartPosition.y + "\n");
				GjDebug.Log("Pinch EndPos: " + g.Position.y + "\n");
				
				// Equal start and end heights fall to Down.
				if(g.StartPosition.y  < g.Position.y) //inc
				{
					pinchDir = GestureDirection.Up;
				}
				else
				{
					pinchDir = GestureDirection.Down;
				}
				
				if(OnPinchGesture != null)
					OnPinchGesture(this, new PinchGestureEventArgs(g, pinchDir));
			}
		}
	}
	
	public event SwipeGestureEventDelegate OnSwipeGesture;
	public void OnSwipe(SwipeGesture g)
	{
        // only process gestures of interest relevant for the input mode
        if (inputMode != InputMode.Swipe && inputMode != InputMode.SwipeDoubleSided)
            return;

        // Check the swipe direction
        GestureDirection dir = GestureDirection.Up;
        // Any swipe direction not matched below keeps the initial Up.
        switch (g.Direction)
        {
            // Up directions
            case FingerGestures.SwipeDirection.Up:
            case FingerGestures.SwipeDirection.UpperDiagonals:
                // Check for a double sided swype mode and which display half the swype started on
                if (inputMode == InputMode.SwipeDoubleSided)
                {
                    // Unity screen y starts at 0 at the bottom. With a 1080-pixel-high screen, an
                    // upward swipe starting at y 300 is at or below 540, so it is reported as
                    // Down.
                    if (g.StartPosition.y <= Screen.height / 2.0f)
                    {
                        dir = GestureDirection.Down;                      
                    }
                    else
                    {
                        dir = GestureDirection.Up;
                    }
                }
                else
                {
                    dir = GestureDirection.Up;
                }
                break;
            // Down directions
            case FingerGestures.SwipeDirection.Down:
            case FingerGestures.SwipeDirection.LowerDiagonals:
                // Check for a double sided swype mode and which display half the swype started on
                if (inputMode == InputMode.SwipeDoubleSided)
                {
                    if (g.StartPosition.y <= Screen.height / 2.0f)
                    {
                        // Mirrors the upper-half rule: a downward swipe in the lower half is
                        // reported as Up.
                        dir = GestureDirection.Up;
                    }
                    else
                    {
                        dir = GestureDirection.Down;
                    }
                }
                else
                {
                    dir = GestureDirection.Down;
                }
                break;
        }

		if(OnSwipeGesture != null)
			OnSwipeGesture(this, new SwipeGestureEventArgs(g, dir));
	}
	
	public event FingerEventDelegate OnFingerEvent;
	public void OnFingerDown(FingerEvent fe)
	{
		if(OnFingerEvent != null)
			OnFingerEvent(this, new FingerEventArgs(fe));
	}
}
