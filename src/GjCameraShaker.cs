/*
 * Shakes a set of cameras by offsetting all of them by the same random vector each frame, around
 * positions captured in Start. The shake lasts shakeTime divided by decreaseFactor unscaled
 * seconds, then the cameras go back; for example, 2 and 1 give about 2 s.
 */
using UnityEngine;
using System.Collections;
using ZalnoZa.Utils;

public class GjCameraShaker : MonoBehaviour {

	public Camera[] cameras;
	public float shakeTime = 2;
	public float shakeAmount = 7;
	public float decreaseFactor = 1;
    
	float shake = 0;
    Vector3[] initialPositions;

	void Awake()
	{
        initialPositions = new Vector3[cameras.Length];
	}

    void Start()
    {
        for(int i=0;i<cameras.Length;i++)
        {
            var cam = cameras[i];
            initialPositions[i] = cam.transform.localPosition;
        }
    }


	void Update () 
	{
        

	}

	public void Shake()
	{
		// A new Shake restarts the countdown from full rather than adding to the remaining time.
		shake = shakeTime;
		
		StopCoroutine("DoShake");
		StartCoroutine("DoShake");
	}

	IEnumerator DoShake()
	{
        
		while(shake > 0)
		{
			Vector3 newPos = Random.insideUnitSphere * (shakeAmount);
			for(int i=0;i<cameras.Length;i++)
			{
				var cam = cameras[i];
				cam.transform.localPosition = initialPositions[i] + newPos;
			}
			
			shake -= Time.unscaledDeltaTime * decreaseFactor;
			
			yield return null;
		}

		shake = 0f;
		for(int i=0;i<cameras.Length;i++)
		{
			var cam = cameras[i];
			cam.transform.localPosition = initialPositions[i];
		}
	}
}
