/// <summary>
/// Gesture direction: none, up or down.
/// </summary>
public enum GestureDirection
{
	None,
	Up,
	Down,
}
