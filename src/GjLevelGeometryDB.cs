/*
 * A ScriptableObject asset holds tilesets, each with lists of obstacle, collectable, power-up and
 * background-tile records. Each public query picks tilesets by name, or every tileset when the
 * name is "Any". It then passes each chosen tileset to a private overload of the same name. That
 * overload keeps only the records whose clamped frequency for the difficulty is above zero.
 * Power-up results are also sorted by frequency, and the background lookup returns a single subset
 * record instead of a list.
 */
using UnityEngine;
using System.Collections.Generic;

public class GjLevelGeometryDB : ScriptableObject
{
	/// <summary>
	/// Tilesets are scanned in list order. Tilesets sharing a name all add their records to the
	/// list queries, but only the first one is used by the background lookup.
	/// </summary>
	[SerializeField] public List<Tileset> m_tileSetsDB = new List<Tileset>();

	public List<CollectableDBRecord> GetCollectablesFor(string tileSet, GjDifficulty difficulty)
	{
		List<CollectableDBRecord> result = new List<CollectableDBRecord>();
		foreach (Tileset currentTileSet in m_tileSetsDB)
		{
			// "Any" matches every tileset, so its records are concatenated in list order. A name
			// that matches no tileset gives an empty list, not null.
			bool getAll = tileSet == "Any";
			if (getAll || currentTileSet.m_name == tileSet)
			{
				result.AddRange(GetCollectablesFor(currentTileSet, difficulty));
			}
		}
		return result;
	}

	List<CollectableDBRecord> GetCollectablesFor(Tileset selectedTileset, GjDifficulty difficulty)
	{
		List<CollectableDBRecord> result = new List<CollectableDBRecord>();
		foreach (CollectableDBRecord record in selectedTileset.m_collectablesDB)
		{
			// GetFrequency clamps to the range 0 to 1, so a record set to 0 or below is left out
			// for that difficulty.
			float frequency = record.GetFrequency(difficulty);
			if (frequency > 0)
			{
				result.Add(record);
			}
		}
		return result;
	}

	public List<PowerUpDBRecord> GetPowerUpFor(string tileSet, GjDifficulty difficulty)
	{
		List<PowerUpDBRecord> result = new List<PowerUpDBRecord>();
		foreach (Tileset currentTileSet in m_tileSetsDB)
		{
			bool getAll = tileSet == "Any";
			if (getAll || currentTileSet.m_name == tileSet)
			{
				result.AddRange(GetPowerUpFor(currentTileSet, difficulty));
			}
		}

		// The comparer orders by ascending frequency for the requested difficulty. For example,
		// records at 0.8 and 0.3 come back as 0.3 then 0.8. List.Sort is not stable, so records
		// with equal frequency may change relative order.
		result.Sort((x, y) => 
			{
				float f1 = x.GetFrequency(difficulty);
				float f2  = y.GetFrequency(difficulty);
				if (f1 > f2) 
				{
					return 1;
				} 
				else if (f1 < f2) 
				{
					return -1;
				}
				return 0;
			}
		);

		return result;
	}

	List<PowerUpDBRecord> GetPowerUpFor(Tileset selectedTileset, GjDifficulty difficulty)
	{
		List<PowerUpDBRecord> result = new List<PowerUpDBRecord>();
		foreach (PowerUpDBRecord record in selectedTileset.m_powerUpsDB)
		{
			float frequency = record.GetFrequency(difficulty);
			if (frequency > 0)
			{
				result.Add(record);
			}
		}
		return result;
	}

	public List<ObstacleDBRecord> GetObstaclesFor(string tileSet, GjDifficulty difficulty)
	{
		List<ObstacleDBRecord> result = new List<ObstacleDBRecord>();
		// Selects the same tilesets as the collectable and power-up queries, but the result is not
		// sorted.
		if (tileSet == "Any")
		{
			foreach (Tileset currentTileSet in m_tileSetsDB)
			{
				result.AddRange(GetObstaclesFor(currentTileSet, difficulty));
			}
		} 
		else 
		{
			foreach (Tileset currentTileSet in m_tileSetsDB)
			{
				if (currentTileSet.m_name == tileSet)
				{
					result.AddRange(GetObstaclesFor(currentTileSet, difficulty));
				}
			}
		}
		return result;
	}

	List<ObstacleDBRecord> GetObstaclesFor(Tileset selectedTileset, GjDifficulty difficulty)
	{
		List<ObstacleDBRecord> result = new List<ObstacleDBRecord>();
		foreach (ObstacleDBRecord record in selectedTileset.m_obstaclesDB)
		{
			float frequency = record.GetFrequency(difficulty);
			if (frequency > 0)
			{
				result.Add(record);
			}
		}
		return result;
	}

	public BackgroundTileSetDBRecord GetBackgroundTilsetFor(string tileSet, int subSetNumber)
	{
		foreach (Tileset currentTileSet in m_tileSetsDB)
		{
			// Returns from the first tileset with a matching name, even when it has no matching
			// subset.
			if (currentTileSet.m_name == tileSet)
			{
				// Find gives the first subset with that number, or null if there is none. Null is
				// also returned below when no tileset has the name.
				return currentTileSet.m_backgroundTilesDB.Find(x => x.m_subsetNumber == subSetNumber);
			}
		}
		return null;
	}
}

/**
 * Tilset data structure, stores the obstacle , collectable , power up , and background tiles faund in a tileset (Dungeon , Ruins , Oceans , etc)
 */
[System.Serializable]
public class Tileset
{
	[SerializeField] public string m_name = string.Empty;
	[SerializeField] public List<ObstacleDBRecord> m_obstaclesDB = new List<ObstacleDBRecord>();
	[SerializeField] public List<CollectableDBRecord> m_collectablesDB = new List<CollectableDBRecord>();
	[SerializeField] public List<PowerUpDBRecord> m_powerUpsDB = new List<PowerUpDBRecord>();
	[SerializeField] public List<BackgroundTileSetDBRecord> m_backgroundTilesDB = new List<BackgroundTileSetDBRecord>();
}

[System.Serializable]
public class ObstacleDBRecord
{
	public GameObject m_prefab;
	public string m_shortName = string.Empty;
	public string m_rythmPattern = "-";
	public string m_action = string.Empty;
	public float  m_frequencyEasy = 1.0f;
	public float  m_frequencyMedium = 1.0f;
	public float  m_frequencyHard = 1.0f;
	public float  m_width = 155.3994f;
	public float  m_height = 139.0415f;
	public bool m_randomUpDown = true;

	/// <summary>
	/// Copies every field one by one. The prefab is copied as a reference, so the copy and the
	/// blueprint point to the same GameObject.
	/// </summary>
	public ObstacleDBRecord(ObstacleDBRecord blueprint)
	{
		m_shortName = blueprint.m_shortName;
		m_prefab = blueprint.m_prefab;
		m_rythmPattern = blueprint.m_rythmPattern;
		m_action = blueprint.m_action;
		m_frequencyEasy = blueprint.m_frequencyEasy;
		m_frequencyMedium = blueprint.m_frequencyMedium;
		m_frequencyHard = blueprint.m_frequencyHard;
		m_width = blueprint.m_width;
		m_height = blueprint.m_height;
		m_randomUpDown = blueprint.m_randomUpDown;
	}

	public float GetFrequency(GjDifficulty difficulty)
	{
		switch (difficulty)
		{
			case GjDifficulty.Easy: return Mathf.Clamp01(m_frequencyEasy);
			case GjDifficulty.Medium: return Mathf.Clamp01(m_frequencyMedium);
			case GjDifficulty.Hard: return Mathf.Clamp01(m_frequencyHard);
			// All sums the three frequencies before clamping. For example, 0, 0 and 0.4 give 0.4,
			// so a record used only on Hard still passes the All filter. Likewise 0.5, 0.5 and 0.5
			// give 1.5, which is clamped to 1.
			case GjDifficulty.All: return Mathf.Clamp01(m_frequencyEasy + m_frequencyMedium + m_frequencyHard);
		}
		// Any other difficulty value yields 0, so the queries leave the record out.
		return 0;
	}

	/// <summary>
	/// Builds a new record through the copy constructor, with the same field values.
	/// </summary>
	public ObstacleDBRecord Clone()
	{
		return new ObstacleDBRecord(this);
	}
}

[System.Serializable]
public class CollectableDBRecord
{
	public GameObject m_prefab;
	public string m_shortName = string.Empty;
	public float  m_frequencyEasy = 1.0f;
	public float  m_frequencyMedium = 1.0f;
	public float  m_frequencyHard = 1.0f;
	public float  m_width = 155.3994f;
	public float  m_height = 139.0415f;

	public bool m_randomUpDown = true;

	public float GetFrequency(GjDifficulty difficulty)
	{
		switch (difficulty)
		{
			case GjDifficulty.Easy: return Mathf.Clamp01(m_frequencyEasy);
			case GjDifficulty.Medium: return Mathf.Clamp01(m_frequencyMedium);
			case GjDifficulty.Hard: return Mathf.Clamp01(m_frequencyHard);
			// Same rule as for obstacles: All is the clamped sum of the three frequencies.
			case GjDifficulty.All: return Mathf.Clamp01(m_frequencyEasy + m_frequencyMedium + m_frequencyHard);
		}
		return 0;
	}
}


[System.Serializable]
public class PowerUpDBRecord
{
	public GameObject m_prefab;
	public string m_shortName = string.Empty;
	public float  m_frequencyEasy = 1.0f;
	public float  m_frequencyMedium = 1.0f;
	public float  m_frequencyHard = 1.0f;
	public float  m_width = 155.3994f;
	public float  m_height = 139.0415f;
	
	public float GetFrequency(GjDifficulty difficulty)
	{
		switch (difficulty)
		{
			case GjDifficulty.Easy: return Mathf.Clamp01(m_frequencyEasy);
			case GjDifficulty.Medium: return Mathf.Clamp01(m_frequencyMedium);
			case GjDifficulty.Hard: return Mathf.Clamp01(m_frequencyHard);
			// Same rule as for obstacles. This value also sets the order of the sorted power-up
			// list.
			case GjDifficulty.All: return Mathf.Clamp01(m_frequencyEasy + m_frequencyMedium + m_frequencyHard);
		}
		return 0;
	}
}

[System.Serializable]
public class BackgroundTileSetDBRecord
{
	/// <summary>
	/// GetBackgroundTilsetFor matches on this number, and only the first record with a given number
	/// in a tileset can be found.
	/// </summary>
	public int m_subsetNumber;
	public List<BackgroundTileDBRecord> m_tiles;
	public string m_shortName = string.Empty;
}

[System.Serializable]
public class BackgroundTileDBRecord
{
	public GameObject m_prefab;
	public string m_shortName = string.Empty;
	public float  m_width = 155.3994f;
	public float  m_height = 139.0415f;
}
