/// <summary>
/// Rhythm action choices: none, jump or roll.
/// </summary>
public enum RythmAction
{
	None,
	Jump,
	Roll
}
