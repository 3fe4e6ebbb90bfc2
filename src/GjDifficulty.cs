/// <summary>
/// Difficulty levels, plus All to cover every level.
/// </summary>
public enum GjDifficulty
{
	Easy,
	Medium,
	Hard,
	All
}
