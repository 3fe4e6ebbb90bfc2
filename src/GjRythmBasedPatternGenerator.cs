using UnityEngine;
using System.Collections.Generic;

/**
 * Class used to generate rythm pattern like it will :
 * "fill" the given number of actions slots from the pattern provided
 * the "fill" process doesn't take into account the actions that can derive from a given rythm
 * parent class - regular grammar
 */
public class GjRythmBasedPatternGenerator
{
    GjRythmPatternsDB m_patternsDB;
    private int generatedPatterns = 0;

    public GjRythmBasedPatternGenerator(GjRythmPatternsDB patternsDB)
    {
        m_patternsDB = patternsDB;
    }

    #region public API

    /**
     * Generate a pattern of patternLength for the given difficulty applying the give distribution 
     */
    public string GetNextPattern(GjDifficulty difficulty, int patternLength, float density, PatternDistribution distribution = PatternDistribution.eRandom)
    {
        List<GjRythmPattern> patternList = m_patternsDB.GetRythmPatternsFor(difficulty);
        string masterPattern= patternList[Random.Range(0, patternList.Count)].MasterPattern;
        string pattern = GetPattern(masterPattern, patternLength, density, distribution);
        generatedPatterns ++;
        return pattern;
    }

    #endregion

    #region Helper functions

    private string GetPattern(string masterPattern, int actionSlots, float density, PatternDistribution distribution)
    {
        // nr of chars of the pattern 
        int patternSize = masterPattern.Length;
        int numberOfPatternRepetitions = Mathf.CeilToInt((actionSlots * density) / masterPattern.Length);
        GjDebug.Log("NumberofPatternRepetitions = " + numberOfPatternRepetitions);

        // percent of the current action slots that have to remain empty ac coridng to density
        float emptySlotsPercent = 1.0f - density;
        if (distribution == PatternDistribution.eRandom)
        {
            return RandomPatternFill(masterPattern, actionSlots, emptySlotsPercent, numberOfPatternRepetitions);
        }
        return string.Empty;
    }

    #region distributions strategies
    private string RandomPatternFill(string masterPattern, int actionSlots, float emptySlotsPercent, int numberOfPatternRepetitions)
    {
        int maxrythmPatternEmptySlots = (int)(actionSlots * emptySlotsPercent);     // nr de actions slots "goale" aviabile
        int patternCreationSeed = 0;                              // ne opreste cand am ajuns la nr de coruri de pattern calculate de catre density
        string rythmPattern = string.Empty;

        while (rythmPattern.Length < actionSlots)
        {
            if (patternCreationSeed < numberOfPatternRepetitions)
            {
                int nrOfEmptySlots = Random.Range(0, maxrythmPatternEmptySlots);

                for (int emptySlot = 0; emptySlot < nrOfEmptySlots; emptySlot++)
                {
                    rythmPattern += "_";
                }

                maxrythmPatternEmptySlots -= nrOfEmptySlots;
                rythmPattern += masterPattern;
                patternCreationSeed++;
            }
            else
            {
                rythmPattern += "_";
            }
        }

        while (rythmPattern.Length > actionSlots && rythmPattern.Contains("__"))
        {
            rythmPattern = RandReplaceStr(rythmPattern, "__", "_");
        }

        // a pattern that still overflows the action slots is cut at the last slot
        if (rythmPattern.Length > actionSlots)
        {
            rythmPattern = rythmPattern.Substring(0, actionSlots);
        }

        return rythmPattern;
    }

    private string RandReplaceStr(string str, string a, string b)
    {
        string workStr =  str.Replace(a, "*"); 
        char[] charac = workStr.ToCharArray();
        List<int> problemPositions = new List<int>(workStr.Length);
        
        // first, find out the positions we need to apply replacement no
        for (int index = 0; index < charac.Length; index ++)
        {
            if (charac[index] == '*')
            {
                problemPositions.Add(index);
            }
        }

        // string to return
        string result = string.Empty;

        // if we did find at least one replacement
        if (problemPositions.Count > 0)
        {
            // pick one random position from the problemPositions .. and replace
            int randRPos = problemPositions[Random.Range(0, problemPositions.Count)];
            for (int index = 0; index < charac.Length; index ++)
            {
                if (index == randRPos)
                {
                    result += b;
                }
                else if (charac[index] == '*')
                {
                    result += a;
                }
                else
                {
                    result += charac[index].ToString();
                }
            }
        }
        else
        {
            // if no
            return workStr;
        }
        return result;
    }

    #endregion

    #endregion
}
