/*
 * Destroys its object one second after Start when autoDestroy is set, or one second after
 * ManualDestroy is called.
 */
using UnityEngine;
using System.Collections;

public class AutoDestroyer : MonoBehaviour 
{
	public bool autoDestroy = true;
	
	void Start () 
	{
		if(autoDestroy)
		{
			StartCoroutine("AutoDestroy");
		}
	}

	public void ManualDestroy()
	{
		StartCoroutine("AutoDestroy");
	}

	IEnumerator AutoDestroy ()
	{
		yield return new WaitForSeconds (1.0f);
		Destroy(gameObject);
	}

}
