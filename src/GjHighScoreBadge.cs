/*
 * Shows itself only when the run set a high score, then toggles between a Facebook post button and
 * the high-score label. The button appears only when logged in without the publish permission; in
 * every other case the label shows. While active, Update polls login and permission each frame and
 * redraws when either changes.
 */
using UnityEngine;
using Facebook.Unity;

public class GjHighScoreBadge : MonoBehaviour
{
    private const string PublishPermission = "publish_actions";

    [SerializeField]
    private GameObject m_facebookPostBtn;
    [SerializeField]
    private GameObject m_highScoreLabel;

    private bool m_isLoggedInToFB;
    private bool m_hasPublishActions;

    void Awake()
    {
        gameObject.SetActive(GjAnalytics.hasHighScoreThisRun);
        RefreshButtons();
    }

    private void RefreshButtons()
    {
        m_isLoggedInToFB = FB.IsLoggedIn;
        GjDebug.Log("ISLoggedIn = " + m_isLoggedInToFB);
        m_hasPublishActions = FB.IsLoggedIn && GjFacebookManager.PermissionsContains(PublishPermission);
        GjDebug.Log("HASPublishActions = " + m_hasPublishActions);

        m_facebookPostBtn.SetActive(m_isLoggedInToFB && !m_hasPublishActions);
        m_highScoreLabel.SetActive(!m_isLoggedInToFB || ( m_isLoggedInToFB && m_hasPublishActions ));
    }

    void Update()
    {
        if (FB.IsLoggedIn != m_isLoggedInToFB || GjFacebookManager.PermissionsContains(PublishPermission) != m_hasPublishActions)
        {
            RefreshButtons();
        }
    }
}
