/// <summary>
/// Input schemes the game accepts: tap, pinch, swipe or double-sided swipe.
/// </summary>
public enum InputMode
{
	Tap,
	Pinch,
	Swipe,
	SwipeDoubleSided
}
