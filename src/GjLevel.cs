/*
 * One node of the level chain: it holds a copy of its section data, a 1-based current section
 * counter and links to the neighbouring levels. AdvanceSection counts one run of the current
 * section and moves the counter on once that section reports completion.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Xml.Serialization;

public class GjLevel
{
	public  GjLevel next;
	public  GjLevel prev;
	public  float   length;
    public  GameObject currentSectionStartMarker;
    public  GameObject currentSectionEndMarker;

	public int levelNumber;

    /// <summary>
    /// 1-based: 0 means no section yet, and n means sections[n - 1] is current. While it is 0,
    /// GetCurrentSection asks the list for index -1, which the list indexer rejects.
    /// </summary>
    private int currentSectionID =0;
    
    private List<GjLevelData> sections = new List<GjLevelData>();

    [HideInInspector]
    public bool IsLastLevel = false;

    /// <summary>
    /// Copies the list, so later changes to the caller's list do not reach this level; needs at
    /// least one section, since the level number comes from the first.
    /// </summary>
    public GjLevel(List<GjLevelData> sections)
    {
        this.sections   = new List<GjLevelData>(sections);
        currentSectionID = 0;
        this.levelNumber = sections[0].levelID;
    }

    public int NumberOfSections
    {
        get { return sections.Count; }
    }

    public int CurrentSectionNumber
    {
        get { return currentSectionID; }
    }

    /// <summary>
    /// Takes a 0-based index; only indexes at or past the end give null.
    /// </summary>
    public GjLevelData GetSection(int sectionID)
    {
        if (sectionID < sections.Count)
        {
            return sections[sectionID];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Treats its argument as 1-based: with 4 sections, 4 is the last.
    /// </summary>
    public bool IsLastSection(int SectionID)
    {
        return (SectionID == sections.Count);
    }

    public GjLevelData  GetCurrentSection()
    {
        return GetSection(currentSectionID-1);
    }        

    /// <summary>
    /// With currentSectionID at 2, the current section is sections[1] and the next is sections[2].
    /// </summary>
    public GjLevelData GetNextSection()
    {
        return GetSection(currentSectionID);
    }

    public void SetCurrentSection(int sectionID)
    {
        currentSectionID = sectionID;
    }

    public bool IsCurrentSectionFTUESection
    {
        get
        {
            return GetCurrentSection().isFTUE;
        }
    }

    public bool IsCurrentSectionBossSection
    {
        get
        {
            return GetCurrentSection().bossSection;
        }
    }

    /// <summary>
    /// True when every tutorial type of this level's FTUE sections is completed in GjPlayer;
    /// sections holding the maxTypes value are ignored, and a level with none gives true.
    /// </summary>
    public bool AraAllLevelTutorialSectionsCompleted
    {
        get
        {
            List<TutorialType> levelTutorials = new List<TutorialType>();

            foreach(GjLevelData section in sections)
            {
                if(section.isFTUE && section.FTUEType != TutorialType.maxTypes)
                {
                    levelTutorials.Add(section.FTUEType);
                }
            }

            foreach(TutorialType type in levelTutorials)
            {
                if(!GjPlayer.tutorialsCompleted[(int)type])
                {
                    return false;
                }
            }

            return true;
        }
    }

    /// <summary>
    /// When progress is allowed, counts one more run of the current section and moves to the next
    /// once it is completed. Otherwise it only re-allows progress, so that call does not count.
    /// Returns the section now current, or null after the last one.
    /// </summary>
    public GjLevelData AdvanceSection(bool force = false)
    {
        GjLevelData currentSection = GetCurrentSection();

        if (force || GjPlayer.CanProgressToNexSection)
        {
            currentSection.IncreaseRepeatded(this.IsLastLevel && IsLastSection(currentSection.sectionID));

            if (currentSection.IsCompleted() )
            {
                ++currentSectionID;
            }
        }
        else
        {
            GjPlayer.CanProgressToNexSection = true;
        }
        
        return GetCurrentSection();
    }
}
