using UnityEngine;

public class GjSaveLoader : MonoBehaviour 
{
	// Use this for initialization
	void Awake() 
	{
        GjGameProgressManager.Initialise();
    }
}
