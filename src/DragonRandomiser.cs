/*
 * Picks a random wait between m_minTime and m_maxTime on entering the state, then sets the
 * FlapWings trigger on every update once that much time has passed.
 */
using UnityEngine;

public class DragonRandomiser : StateMachineBehaviour {

	private float m_timer = 0;
	private float m_time = 2;

	public float m_minTime = 2;
	public float m_maxTime = 5;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		m_time = Random.Range(m_minTime, m_maxTime);
		m_timer = 0;
	}

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		m_timer += Time.deltaTime;
		if(m_timer > m_time)
		{
			animator.SetTrigger("FlapWings");
		}
	}
}
