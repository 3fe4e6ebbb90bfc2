/*
 * Moves the object by a fixed velocity each frame, skipping frames while GjTime.timeScale is below
 * 0.1. Once its x drops below endX, it starts one random wait before putting x back at startX.
 */
using UnityEngine;
using System.Collections;

public class AnimDragon : MonoBehaviour {

	public Vector3 velocity;
	public float startX;
	public float endX;
	public float waitTimeMin;
	public float waitTimeMax;
	
	Transform m_transform;
	bool m_waitingToReset;
	
	void Awake() {
		m_transform = GetComponent<Transform>();
	}
	
	void OnDisable() {
		// a disabled object's coroutines stop, so the next pass past endX starts a new wait
		m_waitingToReset = false;
	}
	
	void Update() {
        if(GjTime.timeScale < 0.1f)
            return;

		m_transform.position = m_transform.position + velocity;
		
		if(m_transform.position.x < endX && !m_waitingToReset) {
			m_waitingToReset = true;
			StartCoroutine(WaitAndResetPosition(Random.Range(waitTimeMin, waitTimeMax)));
		}
	}
	
	IEnumerator WaitAndResetPosition(float time) {
		
		yield return new WaitForSeconds(time);
		var pos = m_transform.position;
		pos.x = startX;
		m_transform.position = pos;
		m_waitingToReset = false;
	}
	
}
