/// <summary>
/// Chooses between regular and random placement of patterns.
/// </summary>
public enum PatternDistribution
{
	eRegular,
	eRandom
}
