/*
 * Single scene-wide entry point that finds every GjPoolCollection beneath it, including inactive
 * ones, and routes get and return requests first by collection id, then by pool id.
 */
using UnityEngine;
using System.Collections.Generic;

public class GjPoolManager : MonoBehaviour
{
    public static GjPoolManager instance = null;

    private Dictionary<string, GjPoolCollection> m_poolCollectionsDict = new Dictionary<string, GjPoolCollection>();

    void Awake ()
    {
        if (instance != null)
        {
            // A second manager destroys its own game object and registers nothing.
            Object.Destroy (gameObject);
        }
        else
        {
            instance = this;
            GjPoolCollection[] pools = GetComponentsInChildren<GjPoolCollection> (true);
            foreach (GjPoolCollection pool in pools)
            {
                // Two collections with the same collectionID make Add throw.
                m_poolCollectionsDict.Add (pool.collectionID, pool);
            }
        }
    }

    public GameObject GetObject(string collectionID, string poolID)
    {
        GjPoolCollection poolCollection = null;
        if (m_poolCollectionsDict.TryGetValue (collectionID, out poolCollection))
        {
            return poolCollection.GetObject (poolID);
        }

        // Unknown collection ids give null, as unknown pool ids do.
        return null;
    }

    public void ReturnObject(string collectionID, string poolID, GameObject obj)
    {
        GjPoolCollection poolCollection = null;
        if (m_poolCollectionsDict.TryGetValue (collectionID, out poolCollection))
        {
            poolCollection.ReturnObject (poolID, obj);
        }
    }
}
