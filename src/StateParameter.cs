/*
 * Holds the state machine's current, next and previous integer states plus its status;
 * int.MinValue marks a state as unset.
 */
using UnityEngine;

public class StateParameter
{	
	public Status status;
	private bool stateChange = false;
	
	public int currentState = int.MinValue;
	public int nextState = int.MinValue;
	public int previousState = int.MinValue;
	
	public void SetNextState(int newState)
	{	
		Debug.Log ("SEtnexTSTATE = " + newState);
		// Only the first request between transitions counts; later ones are dropped until
		// stateTransition commits it.
		if(!StateChange)
		{
			nextState = newState;
			stateChange = true;
		}
	}
	
	public void stateTransition()
	{
		// Commits nextState and frees the slot for a new request; for example, current 1 and next
		// 2 give previous 1 and current 2.
		if(StateChange)
		{
			previousState = currentState;
			currentState = nextState;
			stateChange = false;	
		}
	}
	
	public bool StateChange
	{
		get { return stateChange; }
		set { 
			Debug.Log ("STatemchange = " + value);
			stateChange = value;
		}
	}
	
	public bool Entered
	{
		get { return status == Status.eEntered; }
	}
	
	public bool Updated
	{
		get { return status == Status.eUpdated; }
	}
	
	public bool Exited
	{
		get { return status == Status.eExited; }
	}
}
