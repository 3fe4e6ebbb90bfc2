/*
 * Groups named GjPools under one collection id, builds an id-to-pool lookup after Unity
 * deserializes the component, and creates every pool in Awake using the collection's expandable
 * setting.
 */
using UnityEngine;
using System.Collections.Generic;

public class GjPoolCollection : MonoBehaviour, ISerializationCallbackReceiver
{
    [SerializeField]
    public string collectionID;
    [SerializeField]
    public GjPool[] pools;
    [SerializeField]
    public bool expandable;

    private Dictionary<string, GjPool > m_poolDict = new Dictionary<string, GjPool>();

    void ISerializationCallbackReceiver.OnBeforeSerialize ()
    {
    }

    void ISerializationCallbackReceiver.OnAfterDeserialize ()
    {
        m_poolDict.Clear ();
        for (int i = 0; i < pools.Length; ++i)
        {
            // Dictionary.Add throws ArgumentException if two pools share an id.
            m_poolDict.Add (pools [i].id, pools [i]);
        }
    }

    void Awake ()
    {
        CreatePools ();
    }

    private void CreatePools ()
    {
        GjDebug.Log ("CREATING POOL COLLECTION OF ID: " + collectionID);
        for (int i = 0; i < pools.Length; ++i)
        {
            pools [i].Create (expandable);
        }
    }

    public GameObject GetObject (string id)
    {
        GjPool pool = null;
        if (m_poolDict.TryGetValue (id, out pool))
        {
            return pool.Get ();
        }

        // An unknown pool id yields null here, and ReturnObject ignores it, leaving the object
        // outside any pool.
        return null;
    }

    public void ReturnObject (string id, GameObject obj)
    {
        GjPool pool = null;
        if (m_poolDict.TryGetValue (id, out pool))
        {
            pool.Return (obj);
        }
    }
}
