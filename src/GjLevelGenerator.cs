using UnityEngine;
using System.Collections.Generic;

public class GjLevelGenerator : MonoBehaviour
{
	[SerializeField] private Transform m_levelStart;
	
	[SerializeField]
	public GjParallaxLayer m_obstaclesLayer;
    [SerializeField]
    public GjParallaxLayer m_foregroundLayer;

    [SerializeField]
    private GjRythmPatternsDB m_defaultRythmPatternsDB; //use this if none defined inside m_sections

    [SerializeField]
    private GjLevelGeometryDB m_defaultGeometryDB;     //use this if none defined inside m_sections

    [SerializeField] private GameObject m_sectionCompletePrefab;

    GjRythmBasedPatternGenerator m_rythmPG;
    GjLevelGeneratorGeometryStage m_geometryStage;
    private float m_lastObstacleXSpawnPosition;

    void Awake()
    {
        m_rythmPG = new GjRythmBasedPatternGenerator(m_defaultRythmPatternsDB);
        m_geometryStage     = new GjLevelGeneratorGeometryStage(m_defaultGeometryDB);
    }

    /// <summary>
    /// Generates a section and returns the length of the section (in units) 
    /// </summary>
    /// <param name="section"></param>
    /// <param name="sectionXOffset"></param>
    /// <returns></returns>
    public float GenerateSection(GjLevelData section, float sectionXOffset)
    {
        m_lastObstacleXSpawnPosition = sectionXOffset;

        float backgroundTilesDensity = section.tilesFile == string.Empty ? 0.0f : Random.Range(section.minBackgroundTilesDensity, section.maxBackgroundTilesDensity);
        m_lastObstacleXSpawnPosition += GenerateSection(section.tileSet, section.backgroundTilesSubsetNumber, section.difficulty,
                                    Random.Range(section.minTiles, section.maxTiles), Random.Range(section.minDensity, section.maxDensity),
                                    m_lastObstacleXSpawnPosition, PatternDistribution.eRandom, section.walkTileLength,
                                    Random.Range(section.minCollectableDensity, section.maxCollectableDensity), section.powerUpsDensity,
                                    backgroundTilesDensity, section.compoundObstacleSpawnChance, section.allowedObstacleTypes);
        return m_lastObstacleXSpawnPosition;
    }

    /// <summary>
    /// Generates section
    /// </summary>
    /// <param name="tileset">Name of the tile set to use for the section - see the level resources folder for a list of tilesets</param>
    /// <param name="backgroundTilesSubset">Each tileset lives in its own folder. Inside each folder there are typically three separate collections of background tiles</param>
    /// <param name="numOfSectionTiles">Total number of tiles that the section will be made of. Actual obstacles that are spawned might be less</param>
    /// <param name="density">[0.0f ... 1.0f] for density - determines the density of the spawned obstacles: total_obstacles = numOfSectionTiles / density</param>
    /// <param name="firstXSpawnPosition">World X coordinate of the first tile in the section.</param>
    /// <param name="distribution">Each pattern can either be evenly distributed or random distributed</param>
    /// <param name="emptyTileLength">Determines the start of the level and the end of it. This is basically the length of space between the last obstacle of the level and level end - and the level start and the the first obstacle of the level</param>
    /// <param name="collectableDensity">[0.0f ... 1.0f] - determines how many collectables will spawn in the level. 0.0f means no collectables will spawn</param>
    /// <param name="powerUpDensity">[0.0f ... 1.0f] - determines how many power ups will spawn in the level 0.0f means no power up will spawn</param>
    /// <param name="backgroundTilesDensity">[0.0f ... 1.0f] - determines the density of the tiles from the background collection. This collection is one of three contained in a subset</param>
    /// <param name="compoundObstacleSpawnChance">Chance of spawning compound obstacles</param>
    /// <param name="allowedObstacleTypes">Obstacle types allowed in the section</param>
    private float GenerateSection(string tileset,int backgroundTilesSubset, GjDifficulty difficulty, int numOfSectionTiles, float density, float firstXSpawnPosition, PatternDistribution distribution, float emptyTileLength, float collectableDensity, float powerUpDensity, float backgroundTilesDensity, float compoundObstacleSpawnChance, GjLevelData.AllowedObstacleObjectFlags allowedObstacleTypes)
    {
        float sectionLength = 0.0f;

        //generate a rythmic pattern
        string rythmPattern = m_rythmPG.GetNextPattern(difficulty, numOfSectionTiles, density, distribution);

        GjDebug.Log(rythmPattern);

        List<GjSpawner> spawners = m_geometryStage.GenerateObstacles(tileset, rythmPattern, difficulty,
            firstXSpawnPosition, ref sectionLength, collectableDensity, powerUpDensity, compoundObstacleSpawnChance, allowedObstacleTypes, emptyTileLength);
        
        //parent the obstacles to the obstacles layer
        for (int i = 0; i < spawners.Count; ++i) {
            spawners[i].transform.parent = m_obstaclesLayer.transform;
        }

        //append empty tiles to the end of the level
        sectionLength += emptyTileLength; 

        // spawn section complete
        GameObject sectionComplete = Instantiate(m_sectionCompletePrefab);
        Vector3 pos = sectionComplete.transform.position;
        pos.x = firstXSpawnPosition + sectionLength;
        sectionComplete.transform.position = pos;
        sectionComplete.transform.parent = m_obstaclesLayer.transform;

        MarkSection(firstXSpawnPosition, sectionComplete);

        //append empty tiles to the end of the level
        sectionLength += emptyTileLength;

        return sectionLength;
    }

    /// <summary>
    /// Marks where the current section starts and ends, for the distance shown on pause.
    /// </summary>
    public void MarkSection(float firstXSpawnPosition, GameObject sectionEnd)
    {
        m_levelStart.position = new Vector3(firstXSpawnPosition, m_levelStart.position.y, m_levelStart.position.z);
        m_levelStart.parent = m_obstaclesLayer.transform;
        GjGameProgressManager.CurrentLevel.currentSectionStartMarker = m_levelStart.gameObject;
        GjGameProgressManager.CurrentLevel.currentSectionEndMarker = sectionEnd;
    }

	public void GenerateSectionTiles(GjLevelData section, float sectionLength, float sectionXOffset)
	{
        GenerateSectionTiles(section.tileSet, section.backgroundTilesSubsetNumber, sectionXOffset, sectionLength, 
                                Random.Range(section.minBackgroundTilesDensity, section.maxBackgroundTilesDensity));
   	}

    /// <summary>
    /// Generates a section's tileset - no collectables or power ups
    /// </summary>
    public void GenerateSectionTiles(string tileset, int backgroundTilesSubset, float firstXSpawnPosition, float sectionLength, float backgroundTilesDensity)
    {
        //Only foreground object 
        List<GjSpawner> tileSpawners = m_geometryStage.GenerateBackgroundTiles(tileset, backgroundTilesSubset,
                                                                firstXSpawnPosition, sectionLength, backgroundTilesDensity);
        //append tiles to the parameters's layer
        for (int i = 0; i < tileSpawners.Count; i++) {
            tileSpawners[i].transform.parent = m_foregroundLayer.transform;
        }
    }

}
