using UnityEngine;

/// <summary>
/// An object that spawns other objects (generators, collectables, keys and doors).
/// 
/// The spawner is given a prefab. When the spawner is near the player the spawnable is created and made
/// a child of the spawner, therefore inheriting the inverse transform from the parent.
/// </summary>
public class GjSpawner : MonoBehaviour
{
    /// <summary>
    /// The possible states of a spawner
    /// </summary>
	private enum SpawnerState
	{
		not_spawned,
		spawned,
		force_spawned
	};

    /// <summary>
    /// The prefab that will be spawned by this object
    /// </summary>
    public GameObject m_prefabToSpawn;
	
	private SpawnerState m_spawnerState;
	Vector3 m_initialPos = Vector3.zero;

    /// <summary>
    /// The spawned object 
    /// </summary>
    private GameObject m_spawnedObj;

    private Shader m_BossFxShader;
    private bool mBossFxIsSet = false;
	
	protected float m_distanceFromPlayer = 2400;
	
    /// <summary>
    /// Gets or sets the distance from player that the spawner will create a spawnable.
    /// </summary>
    /// <value>The distance from player.</value>
	public float DistanceFromPlayer
	{
		get { return m_distanceFromPlayer;}
		set { m_distanceFromPlayer = value;}
	}
	
    void Start()
    {
        m_spawnedObj = null;
		ResetSpawner();
    	// the initial layer should be the same as the parent's layer
		// set the layer on us and all our children 
		SetLayerRecursive(gameObject, transform.parent.gameObject.layer);
    }

    /// <summary>
    /// Sets the layer recursively, applying the layer to all children.
    /// </summary>
    /// <param name="obj">Object we are applying the layer to and all children.</param>
    /// <param name="layer">Layer-mask to set.</param>
	public static void SetLayerRecursive(GameObject obj, int layer)
	{
		obj.layer =  layer;
        Transform[] children = obj.GetComponentsInChildren<Transform>(true);
        for (int i = 0; i < children.Length; ++i)
        {
            if (children[i] != null)
            {
                children[i].gameObject.layer = layer;
            }
        }
	}

    public void SetBossFx(Shader bossFx)
    {
        m_BossFxShader = bossFx;
        DoApplyBossFxShader();
    }

    void DoApplyBossFxShader()
    {
        if (m_BossFxShader != null && m_spawnedObj != null)
        {
            SpriteRenderer spriteRenderer = m_spawnedObj.GetComponent<SpriteRenderer>();
            if (spriteRenderer)
            {
                spriteRenderer.material.shader = m_BossFxShader;
            }

            SpriteRenderer[] spriteRenderers = m_spawnedObj.GetComponentsInChildren<SpriteRenderer>(true);
            foreach (SpriteRenderer sr in spriteRenderers)
            {
                sr.material.shader = m_BossFxShader;
            }
        }
    }


	void CheckForSpawning()
	{
        Vector3 spawnerPos = transform.position;
	    GjPlayer playerWhite = GjPlayerController.instance.playerWhite;
        if (Mathf.Abs(spawnerPos.x - playerWhite.transform.position.x) < m_distanceFromPlayer)
        {
            m_spawnedObj = SpawnObj();
            m_spawnerState = SpawnerState.spawned;
        }
	}

	void CheckForDeleting()
	{
        Vector3 spawnerPos = transform.position;
        GjPlayer playerWhite = GjPlayerController.instance.playerWhite;
        if (Mathf.Abs(spawnerPos.x - playerWhite.transform.position.x) > m_distanceFromPlayer)
        {
            DeleteObj();
            m_spawnerState = SpawnerState.not_spawned;

            //Cause we did not reset spawned
            //obj isn't destroyed when it goes off screen(it's fast death). so we check the distance to decide whether to spawn or not
            //by now the spawnerobj should have already been destroyed so we can fast death this spawner as well.
            Destroy(gameObject);
        }
	}

    /// <summary>
    /// Resets the spawner and all children.
    /// If the game object has been visited but not destroyed it is deleted.
    /// </summary>
    public virtual void ResetSpawner()
    {
        if (m_spawnedObj == null)
        {
            m_spawnerState = SpawnerState.not_spawned;
            CheckForSpawning();
        }
        else
        {
            m_spawnerState = SpawnerState.not_spawned;
            DeleteObj();
        }
    }
	
	protected virtual void Update()
    {
        switch (m_spawnerState)
        {
        case SpawnerState.not_spawned:
            CheckForSpawning();
            break;
        case SpawnerState.spawned:
            CheckForDeleting();
            break;
        }
    }

	public void SpawnImmediate()
	{
		m_spawnedObj = SpawnObj();
		m_spawnerState = SpawnerState.force_spawned;
	}

    /// <summary>
    /// Spawns the object.
    /// </summary>
    /// <returns>The object.</returns>
    protected virtual GameObject SpawnObj()
	{
		GameObject obj = Instantiate(m_prefabToSpawn);
		obj.transform.parent = transform;
        SetLayerRecursive(obj, gameObject.layer);
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localRotation = Quaternion.identity;
		obj.transform.localScale = Vector3.one;

        m_spawnedObj = obj;
        DoApplyBossFxShader();
		return obj;
	}

    /// <summary>
    /// Deletes the object.
    /// </summary>
    protected virtual void DeleteObj()
	{
		Destroy(m_spawnedObj);
	}
}
