/*
 * Turns a rhythm pattern string into a list of positioned spawner GameObjects for one level
 * section, and fills a section with background tiles. GenerateObstacles loads the database's
 * obstacle, collectable and power-up records into cached lists whenever the tileset or difficulty
 * changes. It then substitutes compound-obstacle tokens into the pattern and asks the current
 * section's grammar for an action string. Finally it walks that string left to right, choosing
 * records by weighted random picks, creating spawners and laying them out along x while adding to
 * sectionWidth. GenerateBackgroundTiles works on its own, packing randomly chosen tiles into a
 * width.
 */
using UnityEngine;
using System.Linq;
using System;
using System.Collections.Generic;

/**
 * This class handles the generation of geometry from an already generated pattern
 * 
 def: Geometry = obstacles = sequence of platforms, walls, prickes, enemies etc built 
 in the environment such that it completes the pattern given as input for generation
 */
public class GjLevelGeneratorGeometryStage
{
    /// <summary>
    /// Record source queried by every load of the cached lists and by GenerateBackgroundTiles; it
    /// is set once in the constructor.
    /// </summary>
    private GjLevelGeometryDB m_geometryDB;

    private GjRythm2ActionsRegularGrammar m_actionsGenerator;

    /// <summary>
    /// Keyed by the token "#" + hashed short name + "£", the same string that SpawnCompoundObstacle
    /// rebuilds from the text between the separators in the action string.
    /// </summary>
    private Dictionary<string, ObstacleDBRecord> compoundObstacles = new Dictionary<string, ObstacleDBRecord>();
    private List<ObstacleDBRecord>               jumpObstacles     = new List<ObstacleDBRecord>();
    private List<ObstacleDBRecord>               rollObstacles     = new List<ObstacleDBRecord>();
    private List<CollectableDBRecord>            collectables      = new List<CollectableDBRecord>();
    private List<PowerUpDBRecord>                powerUps          = new List<PowerUpDBRecord>();

    /// <summary>
    /// Together with currentDifficulty this is the cache key: the record lists below are reloaded
    /// only when either value differs from the one used by the previous call.
    /// </summary>
    private string currentTileset              = "None";
    private GjDifficulty currentDifficulty     = GjDifficulty.All;

    public GjLevelGeneratorGeometryStage(GjLevelGeometryDB geometryDB)
    {
        m_geometryDB = geometryDB;
    }

    /// <summary>
    /// Replaces only the first occurrence, e.g. ReplaceFirst("_JJ_JJ", "JJ", "#k£") gives
    /// "_#k£_JJ"; text without a match is returned unchanged.
    /// </summary>
    public string ReplaceFirst(string text, string search, string replace)
    {
        int pos = text.IndexOf(search);
        if (pos < 0)
        {
            return text;
        }
        return text.Substring(0, pos) + replace + text.Substring(pos + search.Length);
    }

    /// <summary>
    /// sectionWidth is increased by the width of every slot laid out, and spawnXPostionOffset is
    /// the left edge of the first slot. emptyTileWidth is the width of a 'w' slot and also the
    /// padding on each side of a compound obstacle.
    /// </summary>
    public List<GjSpawner> GenerateObstacles(string tileSet, string rythmPattern, GjDifficulty difficulty, float spawnXPostionOffset, 
                                                 ref float sectionWidth, float collectableDensity, float powerUpDensity, 
                                                 float compoundObstacleSpawnChance, GjLevelData.AllowedObstacleObjectFlags allowedObstacleTypes, float emptyTileWidth = 250)
    {
        // The grammar is fetched from the current level's current section on every call.
        GjRythm2ActionsRegularGrammar actionsGenerator = GjGameProgressManager.CurrentLevel.GetCurrentSection().GetR2ActionsGrammar();

        if (currentTileset != tileSet || currentDifficulty != difficulty)
        {
            currentTileset = tileSet;
            currentDifficulty = difficulty;

            compoundObstacles.Clear();
            jumpObstacles.Clear();
            rollObstacles.Clear();
            collectables = m_geometryDB.GetCollectablesFor(tileSet, difficulty);
            powerUps = m_geometryDB.GetPowerUpFor(tileSet, difficulty);

            List<ObstacleDBRecord> obstacles = m_geometryDB.GetObstaclesFor(tileSet, difficulty);
            for (int i = 0; i < obstacles.Count; ++i)
            {
                ObstacleDBRecord o = obstacles[i];
                // A record with an empty action is a compound obstacle. Dictionary.Add throws if
                // two such records produce the same key.
                if (o.m_action.Length == 0)
                {
                    // only by having separators in the short name we can ensure the token will not be wrongly replaced in the original pattern
                    compoundObstacles.Add("#" + o.m_shortName.Hash() + "£", o);
                }
                else if (o.m_action.ToUpper() == "J")
                {
                    jumpObstacles.Add(o);
                }
                else
                {   // roll
                    // Any non-empty action other than "J", in either case, is filed as a roll
                    // obstacle.
                    rollObstacles.Add(o);
                }
            }
        }
        
        // calculate compound obstacles
        Dictionary<string, ObstacleDBRecord> localCompoundObstacles = new Dictionary<string, ObstacleDBRecord>(compoundObstacles.Count);
        // Works on a copy so that removing each tried entry below leaves the cached
        // compoundObstacles intact for later calls.
        foreach (var keyPair in compoundObstacles)
        {
            ObstacleDBRecord clone = keyPair.Value.Clone();
            localCompoundObstacles.Add(keyPair.Key, clone);
        }
        // Each compound obstacle is tried exactly once, in a frequency-weighted random order,
        // because one entry is drawn and removed per pass.
        while (localCompoundObstacles.Count > 0)
        {
            float localCompoundObstaclesFrequency = 0;
            foreach (var obstacle in localCompoundObstacles.Values)
            {
                localCompoundObstaclesFrequency += obstacle.GetFrequency(difficulty);
            }

            // Cumulative pick, e.g. frequencies 0.2, 0.5, 0.3 and chance 0.6: the counter reaches
            // 0.2, then 0.7 ≥ 0.6, so the second entry is chosen. If every frequency is 0, the
            // chance is 0 and the first entry matches, so the loop still ends.
            float chance = UnityEngine.Random.Range(0, localCompoundObstaclesFrequency);
            ObstacleDBRecord selectedObstacle = null;
            string selectedKey = string.Empty;
            float counter = 0;
            foreach (var key in localCompoundObstacles.Keys)
            {
                ObstacleDBRecord o = localCompoundObstacles[key];
                counter += o.GetFrequency(difficulty);
                if (chance <= counter)
                {
                    selectedKey = key;
                    selectedObstacle = o;
                    break;
                }
            }

            // we check if we found the specific pattern for the compound obstacles in out pattern (random stage can eventually ommit it)
            // so it makes sense to apply it
            if (rythmPattern.Contains(selectedObstacle.m_rythmPattern))
            {
                // we also generate a random seed if the obstacle must be spawned
                if (UnityEngine.Random.value <= Mathf.Clamp01(compoundObstacleSpawnChance))
                {
                    // Only the first match is swapped for the token, so the grammar later sees the
                    // token instead of the raw rhythm.
                    rythmPattern = ReplaceFirst(rythmPattern, selectedObstacle.m_rythmPattern, selectedKey);
                }
            }
            // Removed whether or not it was applied, which is what makes the while loop end.
            localCompoundObstacles.Remove(selectedKey);
        }
        
        // The loop below reads this string as 'w' for empty slots, 'J'/'j' and 'R'/'r' for single
        // obstacles, and "#…£" for compound tokens.
        string actions = actionsGenerator.GenerateActions(rythmPattern, difficulty);

        List<GjSpawner> obstacleSpawners = new List<GjSpawner>();
        float spawnXPosition = spawnXPostionOffset;
        
        // These totals are the upper bounds of the weighted random picks in SpawnObstacle and
        // SpawnCollectable.
        float jumpObstaclesFrequency = 0;
        float rollObstaclesFrequency = 0;
        float collectablesFrequency = 0;

        for (int i = 0; i < jumpObstacles.Count; ++i)
        {
            jumpObstaclesFrequency += jumpObstacles[i].GetFrequency(difficulty);
        }
        for (int i = 0; i < rollObstacles.Count; ++i)
        {
            rollObstaclesFrequency += rollObstacles[i].GetFrequency(difficulty);
        }
        for (int i = 0; i < collectables.Count; ++i)
        {
            collectablesFrequency += collectables[i].GetFrequency(difficulty);
        }

        char[] actionsChars = actions.ToCharArray();

        // we do not want want to have powerUps if we already have an active one
        List<int> powerUpsPositions = new List<int>();
        // Without a game manager, or while any power-up flag is set, the list stays empty and
        // every 'w' slot is left for collectables.
        if (GjGameManager.Instance != null && GjGameManager.Instance.powerUps.AnyFlagSet() == false)
        {
            int emptySlots = 0;
            for (int i = 0; i < actionsChars.Length; ++i)
            {
                if (actionsChars[i] == 'w')
                {
                    // Indices are into actionsChars, the same array the layout loop walks, so they
                    // stay aligned even though tokens span several characters.
                    powerUpsPositions.Add(i);
                    ++emptySlots;
                }
            }
            
            // At most one power-up per call: random 'w' positions are dropped until one remains,
            // or none if there were no 'w' slots.
            int powerUpsNumber = 1;
            if (powerUpsNumber > 0)
            {
                // we use a common while loop here instead of a loop with decrement
                // so this while loop "does"  emptySlots - powerUpsNumber runns
                while (powerUpsPositions.Count > powerUpsNumber)
                {
                    int index = UnityEngine.Random.Range(0, powerUpsPositions.Count);
                    powerUpsPositions.Remove(powerUpsPositions[index]);
                }
            }
        }

        // Collects the 'w' slots not reserved for the power-up as collectable candidates.
        List<int> emptySlotPositions = new List<int>();
        int normalEmptySlots = 0;
        for (int i = 0; i < actionsChars.Length; ++i)
        {
            if (actionsChars[i] == 'w' && !powerUpsPositions.Contains(i))
            {
                emptySlotPositions.Add(i);
                ++normalEmptySlots;
            }
        }

        // For example, 7 free slots at density 0.3 gives ceil(2.1) = 3. A density of 1 or more is
        // capped at all slots, and 0 gives none.
        int collectablesNumber = Mathf.Min(normalEmptySlots, Mathf.CeilToInt(normalEmptySlots * collectableDensity));
        // we use a common while loop here instead of a loop with decrement
        // so this while loop "does"  emptySlots - collectablesNumber runns
        while(emptySlotPositions.Count > collectablesNumber)
        {
            int index = UnityEngine.Random.Range(0, emptySlotPositions.Count);
            emptySlotPositions.Remove(emptySlotPositions[index]);
        }
            
        // Lays slots out left to right, each starting where the previous one ended.
        for (int i = 0; i < actionsChars.Length; ++i)
        {
            string phrase = string.Empty;
            // A '#' consumes characters up to the closing '£', leaving i on the '£' so the next
            // pass starts after the token. A '#' needs a later '£', or the index runs past the
            // array.
            if (actionsChars[i] == '#')
            {
                while (actionsChars[++i] != '£')
                {
                    phrase += actionsChars[i];
                }
            }
            else
            {
                phrase += actionsChars[i];
            }

            float currentWidth = 0;
            GjSpawner spawner = null;
            // A 'w' slot always takes emptyTileWidth. It gets a power-up spawner, a collectable
            // spawner or nothing, and the two index lists never share a position.
            if (phrase == "w")
            {
                if (powerUpsPositions.Contains(i))
                {
                    PowerUpDBRecord powerUp;
                    spawner = SpawnPowerUp(powerUps, difficulty, out powerUp);
                    currentWidth = emptyTileWidth;
                }
                if (emptySlotPositions.Contains(i))
                {
                    CollectableDBRecord collectable;
                    spawner = SpawnCollectable(collectables, collectablesFrequency, difficulty, out collectable);
                    currentWidth = emptyTileWidth;
                }
                else
                {
                    currentWidth = emptyTileWidth;
                }
            }
            else if (phrase.ToUpper() == "J")
            {
                ObstacleDBRecord record;
                // Needs a non-empty jump list; with no records, record is null and its width
                // cannot be read.
                spawner = SpawnObstacle(jumpObstacles, jumpObstaclesFrequency, difficulty, out record);
                currentWidth = record.m_width;

                // Uppercase 'J' gives a non-real obstacle without a collider; lowercase 'j' gives
                // a real one with a collider.
                bool isReal = phrase == "J" ? false : true;
                bool addColliider = isReal;

                // Computed per obstacle, so mixed settings can give each obstacle different flags.
                ObjectFlags flags = CalculateObjectFlags(allowedObstacleTypes);
                (spawner as GjDualSpawnableSpawner).SetParams(isReal, addColliider, flags);
                
            }
            else if (phrase.ToUpper() == "R")
            {
                ObstacleDBRecord record;
                spawner = SpawnObstacle(rollObstacles, rollObstaclesFrequency, difficulty, out record);
                currentWidth = record.m_width;

                bool isReal = phrase == "R" ? false : true;
                bool addColliider = isReal;
                ObjectFlags flags = CalculateObjectFlags(allowedObstacleTypes);
                (spawner as GjDualSpawnableSpawner).SetParams(isReal, addColliider, flags);
            }
            else
            {   
                ObstacleDBRecord record;
                // Anything else must be a compound token. Its separators were stripped by the
                // reader, so they are added back to form the dictionary key.
                spawner = SpawnCompoundObstacle("#" + phrase + "£", out record);
                // Padded by one empty tile on each side, e.g. width 400 with emptyTileWidth 250
                // takes 900.
                currentWidth = record.m_width + 2f * emptyTileWidth;

                // update flags if obstacle is compound
                ObjectFlags allowedFlags = CalculateObjectFlags(allowedObstacleTypes);
                // When the computed flags include random, flags are randomized only for records
                // marked m_randomUpDown. Otherwise the computed flags are forced onto the spawner.
                if (allowedFlags.IsObjFlagEnabled(ObjectFlags.random))
                {
                    if (record.m_randomUpDown)
                    {
                        (spawner as GjDualSpawnableSpawner).RandomizeCompoundObjFlags();
                    }
                }
                else
                {   // force object flags and skip randomization
                    GjDualSpawnableSpawner compoundSpawner = spawner as GjDualSpawnableSpawner;
                    compoundSpawner.m_overrideDefaultPrefabObjFlagsOnly = true;
                    compoundSpawner.m_objFlags = allowedFlags;
                }
                
            }

            if (spawner != null)
            {
                Vector3 position = spawner.transform.position;
                // Centers the spawner in its slot, e.g. left edge 1000 and width 250 give x =
                // 1125.
                position.x = spawnXPosition + currentWidth / 2f;
                spawner.transform.position = position;
                obstacleSpawners.Add(spawner);
            }
            // Advances even when no spawner was made, so empty slots leave gaps of their width.
            spawnXPosition += currentWidth;
            sectionWidth += currentWidth;
        }
        return obstacleSpawners;
    }

    /// <summary>
    /// onlyFantasy and onlyReal give a fixed flag. Any other setting draws two random booleans,
    /// repeating until at least one is set, so the result is real, fantasy or both.
    /// </summary>
    ObjectFlags CalculateObjectFlags(GjLevelData.AllowedObstacleObjectFlags allowedFlags)
    {
        ObjectFlags objectFlags = 0;
        if (allowedFlags == GjLevelData.AllowedObstacleObjectFlags.onlyFantasy)
        {
            objectFlags |= ObjectFlags.fantasy;
        }
        else if (allowedFlags == GjLevelData.AllowedObstacleObjectFlags.onlyReal)
        {
            objectFlags |= ObjectFlags.real;
        }

        while (objectFlags == 0)
        {
            if (Utils.RandomBool())
            {
                objectFlags |= ObjectFlags.real;
            }
            if (Utils.RandomBool())
            {
                objectFlags |= ObjectFlags.fantasy;
            }
        }

        return objectFlags;
    }

    /// <summary>
    /// Places tiles until sectionWitdh * density is used up or every remaining tile has been set
    /// aside as too wide. The tile list is a copy, so the database's list is not modified.
    /// </summary>
    public List<GjSpawner> GenerateBackgroundTiles(string tileSet, int subTileNumber, float sectionStartXPosition, float sectionWitdh, float density)
    {
        List<GjSpawner> bkTiles = new List<GjSpawner>();
        List<BackgroundTileDBRecord> tiles = new List<BackgroundTileDBRecord>(m_geometryDB.GetBackgroundTilsetFor(tileSet, subTileNumber).m_tiles);
        
        float remainingWidth = sectionWitdh * density;
        float result = 0;
        float realResult = 0;
        float currentPosition = sectionStartXPosition;

        List<BackgroundTileDBRecord> tilesBlackList = new List<BackgroundTileDBRecord>(tiles.Count);

        while (remainingWidth > 0 && (tiles.Count > 0))
        {
            int index = UnityEngine.Random.Range(0, tiles.Count);
            BackgroundTileDBRecord tile = tiles[index];
            // A tile fits if it does not exceed the remaining width, e.g. 300 left and a tile of
            // 250 fits, leaving 50.
            if (remainingWidth - tile.m_width >= 0 || remainingWidth - tile.m_width + result > 0)
            {
                remainingWidth -= tile.m_width;
                GjSpawner spawner = SpawnBackgroundTile(tile);
                Vector3 position = spawner.transform.localPosition;
                position.x = currentPosition + tile.m_width / 2f;
                spawner.transform.localPosition = position;
                bkTiles.Add(spawner);
                currentPosition += tile.m_width;
                realResult += tile.m_width;

                // After each placement, tiles set aside earlier return to the pool for the next
                // draw.
                tiles.AddRange(tilesBlackList);
                tilesBlackList.Clear();
            }
            else
            {
                // we have no room for the chosen tile so we push it into a black list
                if (tilesBlackList.Find(x => x.m_shortName == tile.m_shortName) == null)
                {
                    tilesBlackList.Add(tile);
                    tiles.RemoveAt(index);
                }
            }
        }

        // The leftover is measured against the full section width, not the density-scaled one.
        remainingWidth = sectionWitdh - realResult;
        for (int i = 0; remainingWidth > 0 && i < bkTiles.Count; i++)
        {
            // adding some random space at the end, so that, for full section filling, we don't notice any gaps between two consecutive random section
            float minSpace = Mathf.Min(0.1f, remainingWidth);
            // Each tile gets its own shift to the right, not a cumulative one, e.g. 500 left gives
            // a maximum of 50 to 150 and a shift between 0.1 and that maximum.
            float maxSpace = remainingWidth * UnityEngine.Random.Range(0.1f, 0.3f);
            float space = UnityEngine.Random.Range(minSpace, maxSpace);
            Vector3 position = bkTiles[i].transform.localPosition;
            position.x += space;
            bkTiles[i].transform.localPosition = position;
        }

        return bkTiles;
    }

    /// <summary>
    /// Looks the token up in the cached dictionary, so an unknown token throws
    /// KeyNotFoundException. The returned record is the cached one, not a clone.
    /// </summary>
    GjObstacleSpawner SpawnCompoundObstacle(string key, out ObstacleDBRecord spawnedRecord)
    {
        ObstacleDBRecord record = compoundObstacles[key];
        GjObstacleSpawner spawner = CreateObstacleSpawner(record);
        spawnedRecord = record;
        return spawner;
    }

    /// <summary>
    /// Weighted pick over cumulative frequencies, as in the compound selection. If the list is
    /// empty or the chance exceeds the running total, both the spawner and the record stay null.
    /// </summary>
    GjObstacleSpawner SpawnObstacle(List<ObstacleDBRecord> prefabsList, float maxChance, GjDifficulty difficulty, out ObstacleDBRecord spawnedRecord)
    {
        GjObstacleSpawner spawner = null;
        spawnedRecord = null;

        float frequency = 0;
        float chance = UnityEngine.Random.Range(0, maxChance);

        for (int i = 0; i < prefabsList.Count; ++i)
        {
            frequency += prefabsList[i].GetFrequency(difficulty);
            if (chance <= frequency)
            {
                spawner = CreateObstacleSpawner(prefabsList[i]);
                spawnedRecord = prefabsList[i];
                break;
            }
        }
        return spawner;
    }

    /// <summary>
    /// Creates a new GameObject named "SP_" + short name that carries the prefab to spawn. The
    /// caller sets its position.
    /// </summary>
    GjObstacleSpawner CreateObstacleSpawner(ObstacleDBRecord obstacleDBRecord)
    {
        GameObject spawnerGameObject = new GameObject("SP_" + obstacleDBRecord.m_shortName);
        GjObstacleSpawner spawner = spawnerGameObject.AddComponent<GjObstacleSpawner>();

        spawner.m_prefabToSpawn = obstacleDBRecord.m_prefab;
        spawner.m_overrideObstaclesPositionsAndScales = false;
        return spawner;
    }

    GjSpawner SpawnBackgroundTile(BackgroundTileDBRecord bgTileRecord)
    {
        GameObject spawnerGameObject = new GameObject("SP_" + bgTileRecord.m_shortName);
        GjSpawner spawner = spawnerGameObject.AddComponent<GjSpawner>();
        spawner.m_prefabToSpawn = bgTileRecord.m_prefab;
        return spawner;
    }

    /// <summary>
    /// Same cumulative weighted pick as SpawnObstacle, but builds a collectable spawner.
    /// </summary>
    GjCollectableSpawner SpawnCollectable(List<CollectableDBRecord> prefabsList, float maxChance, GjDifficulty difficulty, out CollectableDBRecord spawnedRecord)
    {
        GjCollectableSpawner spawner = null;
        spawnedRecord = null;

        float frequency = 0;
        float chance = UnityEngine.Random.Range(0, maxChance);

        for (int i = 0; i < prefabsList.Count; ++i)
        {
            frequency += prefabsList[i].GetFrequency(difficulty);
            if (chance <= frequency)
            {
                GameObject spawnerGameObject = new GameObject("SP_" + prefabsList[i].m_shortName);
                spawner = spawnerGameObject.AddComponent<GjCollectableSpawner>();
                spawner.m_prefabToSpawn = prefabsList[i].m_prefab;
                spawner.m_overrideObstaclesPositionsAndScales = false;
                spawnedRecord = prefabsList[i];
                
                break;
            }
        }
        return spawner;
    }

    GjPowerUpSpawner SpawnPowerUp(List<PowerUpDBRecord> prefabsList, GjDifficulty difficulty, out PowerUpDBRecord spawnedRecord)
    {
        GjPowerUpSpawner spawner = null;
        spawnedRecord = null;

        float frequency = 0;
        // Unlike the other picks this is not cumulative: the first record whose own frequency is
        // at least a chance in [0, 1] wins. The order of the list therefore matters, and no pick
        // happens if the chance exceeds every frequency.
        float chance = UnityEngine.Random.Range(0f, 1.0f);

        for (int i = 0; i < prefabsList.Count; ++i)
        {
            frequency = prefabsList[i].GetFrequency(difficulty);
            if (chance <= frequency)
            {
                int next = i + 1;
                // Extends over the run of following records with the same frequency, e.g.
                // frequencies 0.2, 0.5, 0.5, 0.9 with chance 0.4 give i = 1 and next = 3. Range(1,
                // 3) then picks index 1 or 2.
                for(; next < prefabsList.Count && prefabsList[next].GetFrequency(difficulty) == frequency; next++){}

                int newIndex = UnityEngine.Random.Range(i, next);
                GameObject spawnerGameObject = new GameObject("SP_" + prefabsList[newIndex].m_shortName);
                spawner = spawnerGameObject.AddComponent<GjPowerUpSpawner>();
                spawner.m_prefabToSpawn = prefabsList[newIndex].m_prefab;

                spawnedRecord = prefabsList[newIndex];
                break;
            }
        }
        return spawner;
    }
}
