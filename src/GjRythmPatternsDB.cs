using UnityEngine;

using System.Collections.Generic;

/**
 * This is the data structure : rythm pattern data base
 * it contains the list of rythm patterns (GjRythmPatern) which are loaded from the selection grammar and
 * provides the frequencyMakes for each difficulty for every rythm pattern (=> different obstacles have different frequencies for each diff)
 */

[System.Serializable]
public class GjRythmPattern
{
	[SerializeField] string m_name;
	[SerializeField] string m_masterPattern;
	[SerializeField] float  m_frequencyEasy;
	[SerializeField] float  m_frequencyMedium;
	[SerializeField] float  m_frequencyHard;

	public string MasterPattern
	{
		get { return m_masterPattern; }
	}

	public string PatternName
	{
		get { return m_name; }
	}

	public float GetFrequency(GjDifficulty difficulty)
	{
		switch (difficulty)
		{
		case GjDifficulty.Easy: return Mathf.Clamp01(m_frequencyEasy);
		case GjDifficulty.Medium: return Mathf.Clamp01(m_frequencyMedium);
		case GjDifficulty.Hard: return Mathf.Clamp01(m_frequencyHard);
		case GjDifficulty.All: return Mathf.Clamp01(m_frequencyEasy + m_frequencyMedium + m_frequencyHard);
		}
		return 0;
	}
}

public class GjRythmPatternsDB : ScriptableObject
{
	[SerializeField] List<GjRythmPattern> m_patternsDB = new List<GjRythmPattern>();

	public List<GjRythmPattern> GetRythmPatternsFor(GjDifficulty difficulty)
	{
		List<GjRythmPattern> result = new List<GjRythmPattern>();
		foreach (GjRythmPattern grp  in m_patternsDB)
		{
			if (grp.GetFrequency(difficulty) > 0)
			{
				result.Add(grp);
			}
		}
		return result;
	}
}
