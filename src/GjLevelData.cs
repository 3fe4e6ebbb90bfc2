using UnityEngine;
using System;

[System.Serializable]
public class GjLevelData
{
    public enum AllowedObstacleObjectFlags
    {
        onlyReal = 0,
        onlyFantasy = 1,
        any = 2
    };

    public string displayName   = string.Empty;
    public string name;
    public int    levelID       = 0;
    public int    sectionID     = 0;
    [HideInInspector]
    public int    sectionNumber = 0;
    public bool   flipped;

    public TutorialType FTUEType = TutorialType.maxTypes;
    /// <summary>
    /// If the ftue is before the level then it is FTUE for all section.
    /// Set it to a default if it is not a FTUE
    /// </summary>
    public bool isFTUE = false;
    public bool bossSection = false;

    /// <summary>
    /// Name for the prefab containing the Spawn Marker
    /// Currently we are only using the Header and the Plate objects. When
    /// we have customed intros loading several pre-made tile pieces we'll
    /// need to use the remaining variables
    /// </summary>
    public string introPrefabName = string.Empty;
    /// <summary>
    /// Tile file seems to be not used at all
    /// </summary>
    public string tileSet = string.Empty;
    
    /// <summary>
    /// Indicates the file with the Obstacles list used for this level.
    /// Not used anymore
    /// </summary>
    public string obstaclesFile = string.Empty;
    /// <summary>
    /// Not used anymore
    /// </summary>
    public string tilesFile = string.Empty;
    public int    backgroundTilesSubsetNumber;

    private GjRythmPatternsDB rythmPatternsDB;

    private GjLevelGeometryDB geometryDB;
    public float minBackgroundTilesDensity = 0.3f;
    public float maxBackgroundTilesDensity = 0.7f;
    public float maxCollectableDensity     = 0.5f;
    public float minCollectableDensity     = 0.0f;
    public float powerUpsDensity           = 0.1f;
    public float compoundObstacleSpawnChance = 0.1f;
   
    public GjGeomGenerationGrammar geomGenGrammar;

    public GjDifficulty difficulty = GjDifficulty.All;
    public AllowedObstacleObjectFlags allowedObstacleTypes = AllowedObstacleObjectFlags.any;
    public float sectionSpawnOffset   = 500;
    int repeated = 0;

    //Below here members are used for procedural "frankensteinied" generation, will possibly be removed soon.
    public int      minTiles          = 10;
    public int      maxTiles          = 50;
    public float    walkTileLength    = 500;
    public float    minDensity        = 0.5f;
    public float    maxDensity        = 0.8f;
    public int      repeatCount       = 1;

    public float    timeScale = 1.0f;

    /// <summary>
    /// Creates the Geometry (rythms) generation methodology
    /// </summary>
    /// <returns></returns>
    public GjRythm2ActionsRegularGrammar GetR2ActionsGrammar()
    {
        switch (geomGenGrammar)
        {
            case GjGeomGenerationGrammar.GenericActionsGrammar:
                return new GenericActionsGrammar();
            case GjGeomGenerationGrammar.NoAberrationsGrammar :
                return new NoAberrationsGrammar();
            case GjGeomGenerationGrammar.OnlyJumpsGrammar :
                return new OnlyJumpsGrammar();
            case GjGeomGenerationGrammar.OnlyJumpsNoAberrationsGrammar :
                return new OnlyJumpsNoAberrationsGrammar();
			case GjGeomGenerationGrammar.OnlyDucksGrammar :
                return new OnlyDucksGrammar ();
			case GjGeomGenerationGrammar.OnlyDucksNoAberrationsGrammar :
                return new OnlyDucksNoAberrationsGrammar();
            default:
                return new GenericActionsGrammar(); 
        }
    }

    public void IncreaseRepeatded(bool resetAfterFinish)
    {
        ++repeated;
        if (IsCompleted() && resetAfterFinish)
        {
            repeated = 0;
        }
    }

    //Is this section complete
    public bool IsCompleted()
    {
        // if it is a FTUE section and not completed then it is considered for this purposes as finished
        // The point is not to move to the next section until the player understands
        // and proves it by completing this section
        if (isFTUE && !IsSectionTutoriaCompleted())
        {
            return true;
        }

        return repeated >= repeatCount;
    }

    public bool IsSectionTutoriaCompleted()
    {
        if (!isFTUE || FTUEType == TutorialType.maxTypes)
            return true;

        //When starting the game we are loading from the exe directory The SaveGame file is in the Application.persistentDataPath
        //Once we try to get the completed tutorial it will return null since we didn't load it in the first place
        if (GjGameProgressManager.saveGame == null) return false;

        if (GjGameProgressManager.saveGame.tutorialTypesCompleted == null) return false;

        if (GjGameProgressManager.saveGame.tutorialTypesCompleted[(int)FTUEType])
            return true;
        else
            return false;
    }
}
