/// <summary>
/// Lifecycle phases: entered, updated and exited.
/// </summary>
public enum Status
{
	eEntered,
	eUpdated,
	eExited
}
