/*
 * A two-state Markov chain that produces a random A/B sequence. Each step keeps the current state
 * with that state's probability and otherwise switches. The first given number of calls to
 * GetNextState return the current state unchanged, and ResetState restores A and restarts that
 * count.
 */
using UnityEngine;

public class FabiovChain 
{
	private float[] m_stateTransitionMatrix;
	public FabiovChainState m_currentState;
	private int m_stayInInitialStatesForXTransitons;
	private int m_numberOfTransitions = 0;
	
	public enum FabiovChainState
	{
		A = 0,
		B = 1,
	}

	public FabiovChain ( int stayInInitialStatesForXTransitons ) 
	{
		m_currentState = FabiovChainState.A;
		m_stayInInitialStatesForXTransitons = stayInInitialStatesForXTransitons;
		m_numberOfTransitions = 0;
		m_stateTransitionMatrix = new float []
		{
			0.9f, //chance to stay in A
			0.75f, //chance to stay in B
		};
	}

	public void ResetState()
	{
		m_numberOfTransitions = 0;
		m_currentState = FabiovChainState.A;
	}

	public void SetCurrentState (FabiovChainState state)
	{
		m_currentState = state;
	}
	
	public FabiovChainState GetNextState()
	{
		if (m_numberOfTransitions < m_stayInInitialStatesForXTransitons) 
		{
			m_numberOfTransitions += 1;
			return m_currentState;
		} 
		
		float number = Random.value;
		int currentStateInt = (int)m_currentState;
		
		// For example, in A a roll of 0.95 is at least 0.9, so the state flips to B.
		if (number >= m_stateTransitionMatrix[currentStateInt]) 
		{
			m_currentState = (FabiovChainState)((currentStateInt+1)%2);
		} 
		return m_currentState;
	}
}
