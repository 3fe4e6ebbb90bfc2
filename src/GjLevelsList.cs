/*
 * MonoBehaviour holding the inspector-edited array of level sections, with lookup by level and
 * section ID and a level count. After Unity deserializes it, each entry gets a running section
 * number, a generated name and an ID from its array position.
 */
using UnityEngine;

public class GjLevelsList : MonoBehaviour, ISerializationCallbackReceiver
{
    public GjLevelData[] m_levels;

    public GjLevelData GetLevel (int levelNum, int sectionNum )
    {
        for (int i = 0; i < m_levels.Length; ++i)
        {
            GjLevelData lvl = m_levels[i];
            if (lvl.levelID == levelNum && lvl.sectionID == sectionNum)
            {
                return lvl;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the highest levelID, not a count of distinct ones: IDs 1, 1, 2 give 2, and an empty
    /// array gives 0.
    /// </summary>
    public int GetNumberOfLevels()
    {
        int num = 0;

        for (int i = 0; i < m_levels.Length; ++i)
        {
            GjLevelData lvl = m_levels[i];
            if (lvl.levelID > num)
            {
                num = lvl.levelID;
            }
        }
        return num;
    }

    /// <summary>
    /// sectionNumber adds up the previous entries' repeatCount, so repeatCounts 1, 2, 1 give 0, 1,
    /// 3. sectionID is overwritten with the array position plus one, counted over the whole array.
    /// </summary>
    public void OnAfterDeserialize()
    {
        for (int i = 0; i < m_levels.Length; ++i)
        {
            GjLevelData levelData = m_levels[i];

            if (i > 0)
            {
                GjLevelData lastLevelData = m_levels[i-1];
                levelData.sectionNumber = lastLevelData.sectionNumber + lastLevelData.repeatCount;
            }
            else
            {
                levelData.sectionNumber = 0;
            }

            if (levelData.bossSection)
            {
                levelData.name = "Boss Section " + levelData.sectionNumber;
            }
            else
            {
                levelData.name = "Section " + levelData.sectionNumber;
            }
            
            levelData.sectionID = i + 1;
        }
    }

    /// <summary>
    /// Nothing to do before saving; the method is required by ISerializationCallbackReceiver.
    /// </summary>
    public void OnBeforeSerialize()
    {       
    }
}
