/*
 * Fills one friend row with name, score, rank and rank-change arrow, and loads the friend's
 * picture from a URL into the texture. Configure only stores the URL, and the download starts in
 * Start through Refresh. A Configure call made after Start therefore needs Refresh to load the new
 * picture.
 */
using UnityEngine;
using System.Collections;

public class GjFriendConfigurer : MonoBehaviour {
	[SerializeField]
	private UILabel m_friendNameLabel;
	[SerializeField]
	private UILabel m_friendScoreLabel;
	[SerializeField]
	private UITexture m_friendProfileTex;
	[SerializeField]
	private UILabel m_rankLabel;
	[SerializeField]
	private UISprite m_rankUpSprite;
	[SerializeField]
    private UISprite m_rankDownSprite;

	private string m_friendPicUrl = string.Empty;

	public void Configure(string friendName, string friendScore, string friendPicUrl, int rank, int previousRank)
	{
		m_friendNameLabel.text = friendName;
		m_friendScoreLabel.text = friendScore;
		m_friendPicUrl = friendPicUrl;

		if(m_rankLabel != null)
		{
			m_rankLabel.text = rank.ToString();
		}
		// A smaller rank number is better. Previous 5 and now 3 shows the up arrow, the reverse
		// shows the down arrow, and an unchanged rank hides both.
		if(m_rankUpSprite != null)
		{
			m_rankUpSprite.gameObject.SetActive( previousRank > rank );
		}
		if(m_rankDownSprite != null)
		{
			m_rankDownSprite.gameObject.SetActive( rank > previousRank );
		}
	}

	private void Start()
	{
        Refresh();
	}

    public void Refresh()
    {
        if (!string.IsNullOrEmpty(m_friendPicUrl))
        {
            StartCoroutine(DownloadPic(m_friendPicUrl));
        }
    }

	private IEnumerator DownloadPic(string URL)
    {
        WWW www = new WWW(URL);
         // Yielding the WWW suspends the coroutine until the download completes.
         yield return www;
      
         m_friendProfileTex.mainTexture = www.texture;
     }
}
