using UnityEngine;
using GameJolt.APIFramework;

/// class for defining behaviour of a specific menu. 
public abstract class GUIState {

	public abstract GjGuiStateType StateType();
	public abstract void OnEnter(StateParameter param);
	public abstract void OnUpdate();
	public abstract void OnExit(StateParameter param);
}
