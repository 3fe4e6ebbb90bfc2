/*
 * Scene-wide singleton for the collectables beneath it. Awake claims the instance and loads the
 * collect effect prefab, Start caches every child GjCollectable, and ResetCollectables asks each
 * one to reset.
 */
using UnityEngine;

public class GjCollectablesManager : MonoBehaviour
{
    private static GjCollectablesManager s_instance = null;
    [HideInInspector]
    public static GjCollectablesManager Instance { get { return s_instance; } }

    public GameObject m_collectableFXPrefab { get; set; }

    private GjCollectable[] m_collectables;

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            // Only this duplicate component is removed, not its GameObject, so the first instance
            // stays the one returned by Instance.
            DestroyImmediate(this);
            return;
        }
        s_instance = this;
        m_collectableFXPrefab = Resources.Load("Collectables Prefabs/SFX_Collectable") as GameObject;
    }

    private void OnDestroy()
    {
        if (s_instance == this) s_instance = null;
    }

    void Start()
    {
        // Caching happens in Start, so ResetCollectables must not run before it. The array
        // includes inactive children and is not refreshed when collectables are added later.
        m_collectables = GetComponentsInChildren<GjCollectable>(true);
    }

    public void ResetCollectables()
    {
        for (int i = 0; i < m_collectables.Length; ++i)
        {
            GjCollectable c = m_collectables[i];
            c.ResetCollectable();
        }
    }

}
