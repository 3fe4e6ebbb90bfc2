using UnityEngine;

public class GUIScreenResults : GUIScreenBase
{
    public void OnContinueClick()
    {
        Application.LoadLevel("MainMenu");
    }

    void OnLevelWasLoaded (int level)
	{
		Destroy(gameObject);
	}
}
