/*
 * Fires the Jump, Duck and Death animator triggers from the Space, D and X keys, for testing
 * animations by hand.
 */
using UnityEngine;

public class AnimTester : MonoBehaviour 
{
	void Start () {
	
	}
	
	void Update () {
	
		//Debugging the animations
		if(Input.GetKeyDown(KeyCode.Space))
			GetComponent<Animator>().SetTrigger("Jump");
		if(Input.GetKeyDown(KeyCode.D))
			GetComponent<Animator>().SetTrigger("Duck");
		if(Input.GetKeyDown(KeyCode.X))
			GetComponent<Animator>().SetTrigger("Death");

	}
}
