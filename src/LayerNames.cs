/// <summary>
/// Names of parallax layers, with None as the default value.
/// </summary>
public enum LayerNames
{
	None,
	Foreground,
	SecondaryForeground,
	Ground,
	MasterBackground,
	Obstacles,
	MasterBackground2
	
}
