/*
 * Drives the save-me screen shown after a death. When enabled it picks one of two layouts: while
 * the current level still has unfinished tutorial sections, only the retry button shows and
 * progression to the next section is blocked; otherwise the coin and ad continue buttons show.
 * Each accepted choice closes the screen with UIManager.GoBack, then asks GjResumePrompter to call
 * GjGameManager.OnSaveMeClicked with flags for the chosen path. Update keeps the ad button and its
 * disabled twin in step with ad readiness every frame.
 */
using UnityEngine;
using GameJolt.APIFramework;
using UnityEngine.Advertisements;

public class GUIScreenSaveMe : GUIScreenBase
{
	[SerializeField]
	private GameObject m_continueWithCoinsObj = null;

	[SerializeField]
	private GameObject m_retryObj = null;

	[SerializeField]
	private GameObject m_continueWithAdsObj = null;

	[SerializeField]
	private GameObject m_continueWithAdsObj_disabled = null;

	private bool showFreeSavemeScreen = false;

	private const string MY_ZONE_ID = "rewardedVideoZone";

	private void OnEnable()
	{
		showFreeSavemeScreen = !GjGameProgressManager.CurrentLevel.AraAllLevelTutorialSectionsCompleted;
		if (showFreeSavemeScreen)      
			GjPlayer.CanProgressToNexSection = false;
		else
			GjPlayer.CanProgressToNexSection = true;

		m_retryObj.SetActive(showFreeSavemeScreen);
		m_continueWithCoinsObj.SetActive(!showFreeSavemeScreen);
		m_continueWithAdsObj.SetActive(!showFreeSavemeScreen);
		// Both ad objects start active here; the next Update leaves only one of them showing,
		// depending on readiness.
		m_continueWithAdsObj_disabled.SetActive(!showFreeSavemeScreen);

		if (!showFreeSavemeScreen)
		{
			// check to see coins status
			if (GjPlayer.levelCoins < GjGameManager.Instance.saveMeCost)
			{
				GrayOutButton(m_continueWithCoinsObj);
			}
		}
    }

	public void OnContinueClick()
	{
		// Nothing happens when coins fall short; otherwise the cost is deducted before the screen
		// closes.
		if (GjPlayer.levelCoins >= GjGameManager.Instance.saveMeCost)
		{
			GjPlayer.levelCoins -= GjGameManager.Instance.saveMeCost;
			UIManager.Instance.GoBack();
			GjResumePrompter.Prompt(
				() =>
				{
					GjGameManager.Instance.OnSaveMeClicked(true, false);
				});
		}
	}


	public void OnRetryClick()
	{
		UIManager.Instance.GoBack();
		GjResumePrompter.Prompt(
			() =>
			{ 
				GjGameManager.Instance.OnSaveMeClicked(false,true);
			});
	}

	public void OnContinueAdsClick()
	{
		// check to see if the rewarded video is available
		if (Advertisement.IsReady(MY_ZONE_ID))
		{
			var options = new ShowOptions {resultCallback = HandleShowResult};
			Advertisement.Show(MY_ZONE_ID, options);
		}
	}

	private void HandleShowResult(ShowResult result)
	{
		switch (result)
		{
		// Only a finished ad grants the continue. Skipped or failed results just log and leave the
		// screen open.
		case ShowResult.Finished:
			GjDebug.Log ("The ad was successfully shown.");
			UIManager.Instance.GoBack();
			GjResumePrompter.Prompt(
				() =>
			{ 
				GjGameManager.Instance.OnSaveMeClicked(true,true);
			});
			break;
		case ShowResult.Skipped:
			GjDebug.Log ("The ad was skipped before reaching the end.");
			break;
		case ShowResult.Failed:
			GjDebug.LogError("The ad failed to be shown.");
			break;
		}
	}

	public void OnQuitClick()
	{
		GjGameManager.Instance.OnQuitClicked();
	}

	private void Update()
	{
		bool isReady = Advertisement.IsReady(MY_ZONE_ID);
		m_continueWithAdsObj.SetActive(!showFreeSavemeScreen && isReady);
		m_continueWithAdsObj_disabled.SetActive(!showFreeSavemeScreen && !isReady);
	}

	private void GrayOutButton(GameObject buttonObj)
	{
		// Requires UISprite and UIButton components on the button's root object.
		buttonObj.GetComponent<UISprite>().color = Color.grey;

		UIWidget[] wigdets = buttonObj.GetComponentsInChildren<UIWidget>();
		for (int i = 0; i < wigdets.Length; i++)
		{
			wigdets[i].alpha = 0.5f;
		}


		buttonObj.GetComponent<UIButton>().enabled = false;
	}

}
