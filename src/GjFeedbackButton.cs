/*
 * Marks feedback as sent in PlayerPrefs, then opens the external survey page.
 */
using UnityEngine;

public class GjFeedbackButton : MonoBehaviour {

    public void OnFeedbackClick()
    {
        PlayerPrefs.SetInt("HasSentFeedback", 1);
        Application.OpenURL("http://survey.example/s/game-feedback");
    }
}
