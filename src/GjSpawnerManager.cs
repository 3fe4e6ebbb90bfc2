/*
 * Singleton that gathers every GjSpawner beneath it, including inactive ones, at start and can
 * reset them all at once.
 */
using UnityEngine;

public class GjSpawnerManager : MonoBehaviour
{
	// Singleton
    [HideInInspector]
    public static GjSpawnerManager Instance { get; set; }
	
	GjSpawner[] m_spawners;
	
    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            // Destroy(this) removes only the duplicate component, not its GameObject.
            Destroy(this);
            return;
        }
        Instance = this;
    }

    void Start()
    {
		m_spawners = GetComponentsInChildren<GjSpawner>(true);
    }
	
	public void ResetSpawners()
    {
		// Start must have run first to fill m_spawners.
		for (int i=0; i < m_spawners.Length; i++)
        {
			GjSpawner spawner = m_spawners[i];
			spawner.ResetSpawner();
		}
    }
}
