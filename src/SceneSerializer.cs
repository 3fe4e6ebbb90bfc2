/*
 * Builds level sections from XML scene files stored as Resources TextAssets, and removes them
 * again. LoadScene creates an AsyncLoaderTask, which runs DoLoadScene as its loader delegate and
 * then reports back through a callback. DoLoadScene finds or creates the ParallaxManager and maps
 * its named layer children. It then deserializes SceneData and rebuilds each TileData tree as
 * GameObjects under the tile's layer, attaching spawners that hold the prefab. Tiles are shifted
 * by levelOffset, which then advances past the section's SectionEnd tile. ClearScene destroys
 * loaded tiles and obstacles but keeps scroll layers and markers.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Tracks one scene load on its own GameObject so a coroutine can report completion.
/// </summary>
public class AsyncLoaderTask : MonoBehaviour {
    // Whether the operation is completed or not
    private bool m_done = false;
    // Whether the operation was sucessful or not
    private bool m_success = false;

    // Scene name to load
    private string m_sceneName = string.Empty;

    /// <summary>
    /// This delegate performs the actual load and returns whether it succeeded; SceneSerializer
    /// passes DoLoadScene here.
    /// </summary>
    private SceneLoaderDelegate m_loaderDg = null;
    private System.Action<AsyncLoaderTask, bool> m_onSceneLoaded = null;
    private bool m_resetSceneOffset = true;
    
    public bool Done { get { return m_done; } } 
    public bool Success { get { return m_success; } } 
    public string SceneName { get { return m_sceneName; } } 

    // Start task
    public void Load(string sceneName, SceneLoaderDelegate loader, System.Action<AsyncLoaderTask, bool> OnSceneLoaded, bool resetSceneOffset = true)
    {
        m_sceneName = sceneName;
        m_loaderDg = loader;
        m_onSceneLoaded = OnSceneLoaded;
        m_resetSceneOffset = resetSceneOffset;
        
        GjGameManager.IsLevelLoading = true;
        // StartCoroutine runs the coroutine synchronously up to its first yield, so the loader
        // delegate has already run when Load returns; Done becomes true no earlier than the next
        // frame.
        StartCoroutine(DoLoad());
    }

    // Execute the load operation
    IEnumerator DoLoad()
    {
        yield return StartCoroutine(Loader());
        
        // Done is set before the callback so the callback sees a finished task.
        m_done = true;

        if(m_onSceneLoaded != null)
            m_onSceneLoaded(this, m_resetSceneOffset);
    }

    IEnumerator Loader()
    {
        if(m_loaderDg != null)
            m_success = m_loaderDg(m_sceneName, m_resetSceneOffset);

        yield return 1;
    }
    
    // Dispose the handler now
    public void Dispose()
    {
        // DestroyImmediate removes the task object at once, so the task must not be used
        // afterwards.
        DestroyImmediate(gameObject);
    }
}

/// <summary>
/// Describes one serialized scene object: its name, Resources prefab path, target layer and local
/// transform, an optional spawner description, and child tiles that are rebuilt recursively under
/// it.
/// </summary>
public class TileData {
    public string name;
    public string prefabPath;
    public LayerNames layer;
    public Vector3 position;
    public Vector3 scale;
    public Vector3 eulerAngles;
    
    public SpawnTileData spawnTileData;
    
    public TileData[] childTiles;
    /// <summary>
    /// The default of 800 is copied to DistanceFromPlayer on obstacle and collectable spawners.
    /// </summary>
    public float m_warningRange = 800f;
}

public class SpawnTileData {
    public GjSpawnable.SpawnableType m_spawnableType;
    public DualSpawnTileData dualSpawnTileData;
}

/// <summary>
/// Holds per-tile overrides for a spawn with real and fantasy children; when present it sets
/// m_overrideDefaultPrefabParams, and its two enabled flags become ObjectFlags bits.
/// </summary>
public class DualSpawnTileData {
    public bool isFake;
    public bool isInverted;
    public bool realEnabled;
    public bool fantasyEnabled;
    public Vector3 realChildPos;
    public Vector3 realChildScale;
    public Vector3 realChildEulerAngles;
    public Vector3 fantasyChildPos;
    public Vector3 fantasyChildScale;
    public Vector3 fantasyChildEulerAngles;
}

/// <summary>
/// SceneData is the root of the XML document; XmlSerializer maps its public fields by name, so
/// renaming a field changes the file format it reads.
/// </summary>
public class SceneData {
    public Vector2 paralaxBaseSpeed;
    public List<TileData> data = new List<TileData>();
}

public class SceneSerializer : ScriptableObject {
    private static SceneSerializer s_instance = null;
    /// <summary>
    /// The instance is created lazily; OnEnable destroys any second instance made while one exists.
    /// </summary>
    public static SceneSerializer Instance {
        get {
            if(s_instance == null) {
                s_instance = ScriptableObject.CreateInstance<SceneSerializer>();
            }

            return s_instance;
        }
    }

    public static System.Action<bool, string> OnLoadingDone = null;

    private GameObject m_loaderTaskPrefab = null;
    private List<GameObject> m_loaderTaskInstances = new List<GameObject>();

    /// <summary>
    /// Holds the x offset for tiles: each load starts it at GjLevelLoader.BaseOffset.x, shifts
    /// tiles by it, then adds the SectionEnd position.
    /// </summary>
    public float levelOffset;
    /// <summary>
    /// Holds the GameObject of the last tile whose name contains "SectionEnd" in the most recent
    /// load.
    /// </summary>
    public GameObject sectionEnd;

    /// <summary>
    /// Raises OnLoadingDone only when a handler is attached.
    /// </summary>
    void FireOnLoadingDone(bool success, string sceneName) {
        if(OnLoadingDone != null)
            OnLoadingDone(success, sceneName);
    }

    void OnEnable() {
        if(s_instance != null && s_instance != this) {
            DestroyImmediate(this);
            return;
        }

        // The task prefab is loaded once here and instantiated on every LoadScene call.
        m_loaderTaskPrefab = (GameObject)Resources.Load("AsyncLoaderTask");
    }

    GameObject CreateParallaxManager() {
        GameObject parallaxManager = GameObject.Find("ParallaxManager");

        if(parallaxManager == null) {
            parallaxManager = GameObject.Instantiate(Resources.Load("ParallaxManager")) as GameObject;
        }

        // remove "(Clone)"
        int index = parallaxManager.name.IndexOf("(Clone)");
        // Strips the suffix so that, for example, "ParallaxManager(Clone)" becomes
        // "ParallaxManager", the name that GameObject.Find looks for on later calls.
        if(index > 0) { parallaxManager.name = parallaxManager.name.Substring(0, index); }

        return parallaxManager;
    }

    /// <summary>
    /// Passing true destroys the whole ParallaxManager; passing false keeps it and clears both its
    /// tiles and its obstacles.
    /// </summary>
    public void ClearScene(bool deleteParallaxManager) {
        if(deleteParallaxManager) {
            GameObject parallaxManager = GameObject.Find("ParallaxManager");

            if(parallaxManager != null) {
                DestroyImmediate(parallaxManager);
            }
        }
        else {
            ClearScene(true, true);
        }
    }

    public void ClearScene(bool clearTiles, bool clearObstacles) {
        GameObject parallaxManager = GameObject.Find("ParallaxManager");

        if(parallaxManager == null) {
            return;
        }

        Transform parallaxManagerTrans = parallaxManager.transform;

        for(int i = 0; i < parallaxManagerTrans.childCount; ++i) {
            Transform layerTrans = parallaxManagerTrans.GetChild(i);

            // Every child of the manager must carry a GjParallaxLayer, because the component is
            // read without a null check.
            LayerNames layerName = layerTrans.GetComponent<GjParallaxLayer>().m_layerName;

            if(layerName == LayerNames.Foreground) // use only for particular layers
            {
                if(!clearTiles) {
                    continue;
                }

                List<GameObject> tilesToDestroy = new List<GameObject>(layerTrans.childCount);

                for(int j = 0; j < layerTrans.childCount; ++j) {
                    Transform child = layerTrans.GetChild(j);

                    // Children whose names contain "ScrollLayer" are kept, so only loaded tiles
                    // are removed.
                    if(child.gameObject.name.Contains("ScrollLayer")) {
                        continue;
                    }

                    tilesToDestroy.Add(child.gameObject);
                }

                // Children are gathered first and destroyed afterwards; Destroy takes effect only
                // at the end of the frame.
                foreach(var v in tilesToDestroy) {
                    Destroy(v);
                }
            }

            if(layerName == LayerNames.Obstacles) // use only for particular layers
            {
                if(!clearObstacles) {
                    continue;
                }

                List<GameObject> tilesToDestroy = new List<GameObject>(layerTrans.childCount);

                for(int j = 0; j < layerTrans.childCount; ++j) {
                    Transform child = layerTrans.GetChild(j);

                    // Markers and SectionEnd objects are kept when obstacles are cleared.
                    if(child.name.Contains("Marker") || child.name.Contains("SectionEnd")) {
                        continue;
                    }

                    tilesToDestroy.Add(child.gameObject);
                }

                foreach(var v in tilesToDestroy) {
                    Destroy(v);
                }
            }
        }
    }

    public void ClearObstacles() { ClearScene(false, true); }

    public void ClearTiles() { ClearScene(true, false); }

    public void ReleaseLoaderTask(AsyncLoaderTask task) {
        if(task != null) {
            // The GameObject is removed from the list before it is destroyed, so the list holds no
            // destroyed entries.
            m_loaderTaskInstances.Remove(task.gameObject);
            task.Dispose();
        }
    }

    // Loads the scene. The Async Loader task must be responsible to free itself
    public AsyncLoaderTask LoadScene(string filename) {
        return LoadScene(filename, null, true);
    }

    public AsyncLoaderTask LoadScene(string filename, System.Action<AsyncLoaderTask, bool> OnSceneLoaded, bool resetOffset) {
        GameObject taskInstance = GameObject.Instantiate(m_loaderTaskPrefab);
        // The file name is appended so each task can be told apart in the hierarchy, for example
        // "AsyncLoaderTask(Clone)_level1.xml".
        taskInstance.name += ("_" + filename);

        m_loaderTaskInstances.Add(taskInstance);

        AsyncLoaderTask task = taskInstance.GetComponent<AsyncLoaderTask>();
        task.Load(filename, DoLoadScene, OnSceneLoaded, resetOffset);

        return task;
    }

    bool DoLoadScene(string filename, bool resetLevelOffset) {
        GameObject parallaxManager = CreateParallaxManager();

        Dictionary<LayerNames, Transform> layerCache = new Dictionary<LayerNames, Transform>();
        Dictionary<string, GameObject> prefabCache = new Dictionary<string, GameObject>();
        
        // scan through layers (parallax manager children) and cache them
        Transform parallaxManagerTrans = parallaxManager.transform;

        // Layers named None are skipped, and layer names must be unique because Add throws on a
        // duplicate. Every tile's layer must be present, or the lookup in the tile loop throws.
        for(int i = 0; i < parallaxManagerTrans.childCount; ++i) {
            Transform layerTrans = parallaxManagerTrans.GetChild(i);

            LayerNames layerName = layerTrans.GetComponent<GjParallaxLayer>().m_layerName;

            if(layerName == LayerNames.None) {
                continue;
            }

            layerCache.Add(layerName, layerTrans);
        }

        SceneData levelInfo = ReadScene(filename);
        if(levelInfo == null) {
            GjDebug.LogError("Failed To load sceneFile : " + filename);
            return false;
        }

        // Each load starts from the base offset, which overwrites the value left by the previous
        // load.
        levelOffset = GjLevelLoader.BaseOffset.x;
        
        TileData lastTileData = null;
        
        foreach(TileData tileData in levelInfo.data) {
            GameObject tileGO = LoadTileDataIntoGameObject(layerCache[tileData.layer].transform, tileData, prefabCache);
            var tmp = tileGO.transform.localPosition;
            // Only the top-level tile is shifted; its children are placed relative to it and move
            // with it.
            tmp.x += levelOffset;
            tileGO.transform.localPosition = tmp;

            if(tileData.name.Contains("SectionEnd")) {
                lastTileData = tileData;
                sectionEnd = tileGO;
            }
        }

        // For example, a base of 100, a SectionEnd at stored x 2000 and a layer at world x 0 give
        // 100 + 2000 + 0 = 2100. The stored x is used, not the shifted one. Without a SectionEnd
        // tile the offset stays at the base.
        if(lastTileData != null) {
            Transform layer = layerCache[lastTileData.layer];
            levelOffset += (lastTileData.position.x + layer.position.x);
        }

        GjDebug.Log("Scene LOAD OK!");
        return true;
    }

    GameObject LoadTileDataIntoGameObject(Transform tileParent, TileData tileData, Dictionary<string, GameObject> prefabCache) {
        GameObject originalTilePrefab = null;
        GameObject tileClone = null; // used to instantiate prefab

        // "Generic" tiles get no prefab, so their spawner's prefab is null. Other paths are loaded
        // from Resources only once per scene load and then cached.
        if(tileData.prefabPath.Equals("Generic")) {
            tileClone = new GameObject("SP_" + tileData.name);
        }
        else {
            if(!string.IsNullOrEmpty(tileData.prefabPath) && !prefabCache.Keys.Contains(tileData.prefabPath)) {
                var temp = Resources.Load(tileData.prefabPath);
                prefabCache.Add(tileData.prefabPath, temp as GameObject);
            }

            prefabCache.TryGetValue(tileData.prefabPath, out originalTilePrefab);
            // Both branches create an empty GameObject; the prefab is not instantiated here but
            // only handed to the spawner below.
            tileClone = new GameObject("SP_" + tileData.name);
        }

        tileClone.transform.parent = tileParent;
        tileClone.transform.localPosition = tileData.position;
        tileClone.transform.localScale = tileData.scale;
        tileClone.transform.localEulerAngles = tileData.eulerAngles;

        // Tiles without spawnTileData stay as empty objects with only their transform and
        // children.
        if(tileData.spawnTileData != null) {
            switch(tileData.spawnTileData.m_spawnableType) {
                case GjSpawnable.SpawnableType.obstacle:
                    GjObstacleSpawner spawnerObstacle = tileClone.AddComponent<GjObstacleSpawner>();

                    if(spawnerObstacle != null) {
                        spawnerObstacle.m_prefabToSpawn = originalTilePrefab;

                        // Without dual data the spawner keeps its own default parameters.
                        if(tileData.spawnTileData.dualSpawnTileData != null) {
                            spawnerObstacle.m_overrideDefaultPrefabParams = true;
                            
                            spawnerObstacle.m_isFake = tileData.spawnTileData.dualSpawnTileData.isFake;
                            spawnerObstacle.m_isInverted = tileData.spawnTileData.dualSpawnTileData.isInverted;

                            spawnerObstacle.realChildPos = tileData.spawnTileData.dualSpawnTileData.realChildPos;
                            spawnerObstacle.realChildScale = tileData.spawnTileData.dualSpawnTileData.realChildScale;
                            spawnerObstacle.realChildEulerAngles = tileData.spawnTileData.dualSpawnTileData.realChildEulerAngles;

                            spawnerObstacle.fantasyChildPos = tileData.spawnTileData.dualSpawnTileData.fantasyChildPos;
                            spawnerObstacle.fantasyChildScale = tileData.spawnTileData.dualSpawnTileData.fantasyChildScale;
                            spawnerObstacle.fantasyChildEulerAngles = tileData.spawnTileData.dualSpawnTileData.fantasyChildEulerAngles;

                            // If both enabled flags are false, the mask stays zero.
                            ObjectFlags objectToSpawn = 0;

                            if(tileData.spawnTileData.dualSpawnTileData.realEnabled) {
                                objectToSpawn |= ObjectFlags.real;
                            }

                            if(tileData.spawnTileData.dualSpawnTileData.fantasyEnabled) {
                                objectToSpawn |= ObjectFlags.fantasy;
                            }

                            spawnerObstacle.m_objFlags = objectToSpawn;
                        }
                    
                        // The warning range is set whether or not dual data exists.
                        spawnerObstacle.DistanceFromPlayer = tileData.m_warningRange;
                    }
                    break;

                case GjSpawnable.SpawnableType.collectable:
                    GjCollectableSpawner spawnerCollectable = tileClone.AddComponent<GjCollectableSpawner>();

                    if(spawnerCollectable != null) {
                        spawnerCollectable.m_prefabToSpawn = originalTilePrefab;

                        if(tileData.spawnTileData.dualSpawnTileData != null) {
                            spawnerCollectable.m_overrideDefaultPrefabParams = true;

                            spawnerCollectable.m_isFake = tileData.spawnTileData.dualSpawnTileData.isFake;
                            spawnerCollectable.m_isInverted = tileData.spawnTileData.dualSpawnTileData.isInverted;

                            spawnerCollectable.realChildPos = tileData.spawnTileData.dualSpawnTileData.realChildPos;
                            spawnerCollectable.realChildScale = tileData.spawnTileData.dualSpawnTileData.realChildScale;
                            spawnerCollectable.realChildEulerAngles = tileData.spawnTileData.dualSpawnTileData.realChildEulerAngles;

                            spawnerCollectable.fantasyChildPos = tileData.spawnTileData.dualSpawnTileData.fantasyChildPos;
                            spawnerCollectable.fantasyChildScale = tileData.spawnTileData.dualSpawnTileData.fantasyChildScale;
                            spawnerCollectable.fantasyChildEulerAngles = tileData.spawnTileData.dualSpawnTileData.fantasyChildEulerAngles;

                            ObjectFlags objectToSpawn = 0;

                            if(tileData.spawnTileData.dualSpawnTileData.realEnabled) {
                                objectToSpawn |= ObjectFlags.real;
                            }

                            if(tileData.spawnTileData.dualSpawnTileData.fantasyEnabled) {
                                objectToSpawn |= ObjectFlags.fantasy;
                            }

                            spawnerCollectable.m_objFlags = objectToSpawn;
                        }
                    
                        spawnerCollectable.DistanceFromPlayer = tileData.m_warningRange;
                    }
                    break;

                // Plain spawners get only the prefab, with no dual or range settings.
                case GjSpawnable.SpawnableType.spawnable:
                    GjSpawner spawner = tileClone.AddComponent<GjSpawner>();

                    if(spawner != null) {
                        spawner.m_prefabToSpawn = originalTilePrefab;
                    }
                    break;
            }
        }

        // Children recurse with the same prefab cache and are parented to this tile, so their
        // positions are local to it.
        if(tileData.childTiles != null && tileData.childTiles.Length > 0) {
            for(int i = 0; i < tileData.childTiles.Length; ++i) {
                TileData subTileData = tileData.childTiles[i];

                if(subTileData != null) {
                    GameObject subTile = LoadTileDataIntoGameObject(tileClone.transform, subTileData, prefabCache);
                }
            }
        }

        return tileClone;
    }

    SceneData ReadScene(string filename) {
        TextReader textReader = null;

        try {
            // The extension is dropped because Resources.Load takes paths without one, so
            // "Levels/level1.xml" becomes "Levels/level1". A name without a dot makes Substring
            // throw, which ends in the catch.
            string fileWithoutExtension = filename.Substring(0, filename.LastIndexOf("."));

            TextAsset textAsset = Resources.Load<TextAsset>(fileWithoutExtension);

            if(textAsset == null) {
                GjDebug.LogError("MADONNA MAIALA: couldn't load asset named: " + fileWithoutExtension);
            }

            textReader = new StringReader(textAsset.text);
            XmlSerializer serializer = new XmlSerializer(typeof(SceneData));

            SceneData retVal = serializer.Deserialize(textReader) as SceneData;

            return retVal;
        }
        catch(System.Exception ex) {
            // Any failure, including a missing asset or malformed XML, is logged and returns null,
            // which DoLoadScene reports as a failed load.
            GjDebug.LogError("DIO MERDA: " + ex);

            return null;
        }
        finally {
            if(textReader != null) {
                // The reader is disposed on both success and failure.
                textReader.Dispose();
            }
        }
    }

    /// <summary>
    /// Writes to a file system path rather than to Resources; FileMode.Create replaces any existing
    /// file.
    /// </summary>
    void WriteScene(SceneData scene, string filename) {
        XmlSerializer xs = new XmlSerializer(typeof(SceneData));
        FileStream writer = new FileStream(filename, FileMode.Create);

        xs.Serialize(writer, scene);

        writer.Close();
        writer.Dispose();
    }
}
