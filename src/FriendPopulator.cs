/*
 * Fills a UIGrid with one friend tab per Facebook score entry. Update polls the shared
 * GjFacebookManager state until the user is logged in, more than one score entry exists and the
 * picture step has finished, then builds the tabs once. Enabling the object clears the populated
 * flag, so each time it is shown the list is rebuilt from the current data.
 */
using UnityEngine;
using Facebook.Unity;
using System.Collections.Generic;

public class FriendPopulator : MonoBehaviour
{
    [SerializeField]
    private GameObject m_friendTabPrefab;
    private bool m_populated;

    void OnEnable()
    {
        // Forces a rebuild on every enable, so scores fetched while the object was hidden are
        // picked up.
        m_populated = false;
    }

    void Update()
    {
        if (!m_populated)
        {
            bool done = (FB.IsLoggedIn &&
                         GjFacebookManager.friendScoreInfo.Count > 1 &&
                         GjFacebookManager.downloadedFriendPics == true);

            if (done)
            {
                Repopulate(GjFacebookManager.friendScoreInfo);
            }
        }
    }

    void Repopulate(List<GjFacebookManager.FriendScoreInfo> friendScoreList)
    {
        // Remove the tabs of an earlier population
        for (int i = transform.childCount - 1; i >= 0; --i)
        {
            Transform oldTab = transform.GetChild(i);
            // Destroy only takes effect after the current frame, so each old tab is detached
            // first; otherwise UIGrid.Reposition below would still lay out the dying tabs.
            oldTab.parent = null;
            Destroy(oldTab.gameObject);
        }

        // First create all our friend structs, including facebook pictures
        for (var i = 0; i < friendScoreList.Count; ++i)
        { 
            GjFacebookManager.FriendScoreInfo info = friendScoreList[i];
            
            // Instantiate the prefab
            GameObject tempGO = Instantiate(m_friendTabPrefab);
            tempGO.transform.parent = transform;
            // Resets the scale after reparenting so the tab is not scaled by whatever transform it
            // picked up when it was reparented.
            tempGO.transform.localScale = Vector3.one;
            
            // Set it's information
            GjFriendConfigurer configurer = tempGO.GetComponent<GjFriendConfigurer>();
            // The list position is passed as a one-based value for both of the last two arguments,
            // so the first entry gets 1, the second 2.
            configurer.Configure(info.name, info.score.ToString(), info.profilePicURL, i + 1, i + 1);
        }
        
        // Reposition them all
        gameObject.GetComponent<UIGrid>().Reposition();

        m_populated = true;
    }
}
