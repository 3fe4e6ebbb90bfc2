/// <summary>
/// Contract for objects that react to a state change described by a StateParameter.
/// </summary>
public interface IStateHandler
{
	void HandleState( StateParameter sParam );
}
