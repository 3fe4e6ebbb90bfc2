/*
 * Drives an integer state machine through a shared StateParameter. Each Update moves the status at
 * most one step, then hands the parameter to the handler. A handler must be set before Update
 * runs.
 */
using UnityEngine;

public class GjStateMachine
{
	private IStateHandler stateHandler;
	private StateParameter sParam = new StateParameter();
	
	public void SetStateHandler(IStateHandler handler)
	{
		stateHandler = handler;
	}

	public void SetNextState(int state)
	{		
		Debug.Log ("NEXT STATE = " + state);
		sParam.SetNextState(state);
	}
	
	/// <summary>
	/// Takes effect only before the first transition, while currentState is still int.MinValue.
	/// </summary>
	public void SetInitialState(int state)
	{
		if(sParam.currentState == int.MinValue)
			sParam.SetNextState(state);
	}

	public void Update()
	{
		// With a change pending from updated, there is one exited frame, then an entered frame
		// that commits nextState, then updated. An entered status always becomes updated on the
		// next call.
		if(sParam.StateChange && status == Status.eUpdated)
		{
			Debug.Log ("Status EXITED");
			status = Status.eExited;
		}
		else
		if(status == Status.eEntered)
		{
			Debug.Log ("Status UPDATED");
			status = Status.eUpdated;
		}
		else
		if(sParam.StateChange && status == Status.eExited)
		{
			Debug.Log ("Status ENTERED");
			status = Status.eEntered;
			sParam.stateTransition();
		}
		
		stateHandler.HandleState(sParam);
	}
	
	private Status status
	{
		get { return sParam.status; }
		set { sParam.status = value; }
	}
	
	public int State
	{
		get { return sParam.currentState; }
	}
	
	public int PreviousState
	{
		get { return sParam.previousState; }
	}
	
	public int NextState
	{
		get { return sParam.nextState; }
	}
}
