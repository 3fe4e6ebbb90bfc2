/*
 * A fixed-size, optionally growing store of prefab instances: Create instantiates size copies, Get
 * hands out the oldest stored one and Return puts one back at the end, with each object's
 * GjPoolableObject callbacks told at every step.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class GjPool
{
    [SerializeField]
    public string id;
    [SerializeField]
    public GameObject prefab;
    [SerializeField]
    public int size;

    private bool m_expandable;
    private List<GameObject> m_poolList = new List<GameObject>();

    public void Create (bool expandable = false)
    {
        m_poolList = new List<GameObject>();
        for (int i = 0; i < size; ++i)
        {
            CreateInstance ();
        }
        m_expandable = expandable;
    }

    private void CreateInstance ()
    {
        // The prefab must carry a GjPoolableObject, or the calls below throw
        // NullReferenceException.
        GameObject go = GameObject.Instantiate (prefab);
        GjPoolableObject poolObject = go.GetComponent<GjPoolableObject>();
        poolObject.OnCreateObject (id);
        m_poolList.Add (go);
    }

    public GameObject Get ()
    {
        if (m_poolList.Count > 0)
        {
            GameObject go = m_poolList [0];
            m_poolList.RemoveAt (0);
            go.GetComponent<GjPoolableObject>().OnGetObject ();
            return go;
        }
        else if (m_expandable)
        {
            CreateInstance ();
            // The recursive call finds the instance just added, so an expandable pool grows by one
            // per empty Get; a non-expandable empty pool returns null.
            return Get ();
        }

        return null;
    }

    public void Return (GameObject obj)
    {
        m_poolList.Add (obj);
        obj.GetComponent<GjPoolableObject>().OnReturnObjectToPool ();
    }
}
