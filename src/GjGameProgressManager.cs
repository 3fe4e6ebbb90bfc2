/*
 * Builds a doubly linked chain of levels from the level data prefab, tracks which level and
 * section the player is on, and saves or restores progress as an XML file under the persistent
 * data path. Initialise loads the level list prefab the first time it runs, links one GjLevel per
 * level number, then calls LoadProgress. LoadProgress needs that chain to pick CurrentLevel.
 * SaveProgress and LoadProgress copy the same fields between the shared saveGame object and the
 * static GjPlayer and GjAnalytics state, in opposite directions. Head start section and cost are
 * derived from the saved high score by growing a score floor in steps of 1.25.
 */
using UnityEngine;
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;

public static class GjGameProgressManager
{
	/// <summary>
	/// Raised at the end of ResetProgress, after the reset state has been saved and reloaded; null
	/// means no listeners.
	/// </summary>
	public static Action OnProfileReset = null;

    /// <summary>
    /// Level list component instantiated from the prefab; reused by later Initialise calls and by
    /// GetLevel for the level count.
    /// </summary>
    private static GjLevelsList s_levelsData = null;
    /// <summary>
    /// Level the player is on; set by LoadProgress and ResetProgress from the chain and moved on by
    /// AdvanceLevel.
    /// </summary>
    public static GjLevel       CurrentLevel = null;

    /// <summary>
    /// Shared data that is saved and loaded; LoadProgress replaces it with the object it reads, and
    /// a failed load keeps the current one, which starts at level 1 section 1.
    /// </summary>
    public static GjSaveGame saveGame = new GjSaveGame();
    
    /// <summary>
    /// First node of the chain built by Initialise; GetLevel walks from here.
    /// </summary>
    private static GjLevel      m_LevelListHead = null;

    public static void   Initialise()
    {
        // The prefab is loaded and instantiated only on the first call, but the chain below is
        // rebuilt on every call.
        if (s_levelsData == null)
        {
            //  Loads the prefab containing the level settings
            GameObject rprefab = (GameObject)Resources.Load("LevelsData/LevelsList");
            GameObject instance = GameObject.Instantiate(rprefab);

            s_levelsData = instance.GetComponent<GjLevelsList>();
        }

        int numLevels = s_levelsData.GetNumberOfLevels();

        GjLevel ptr = null;

        // Level numbers run from 1 to the highest levelID, so each number in that range needs at
        // least one section, as the GjLevel constructor reads the level number from the first one.
        for (int i = 1; i <= numLevels; ++i)
        {
            // Sections of one level are asked for by sectionID 1, 2, 3 and so on, and collection
            // stops at the first missing number.
            int offset = 1;
            List<GjLevelData> sections = new List<GjLevelData>();

            GjLevelData curr = s_levelsData.GetLevel(i, offset);

            while (curr != null)
            {
                sections.Add(curr);
                curr = s_levelsData.GetLevel(i, ++offset);
            }

            // The first level becomes the head; each later one is linked both ways to the node
            // before it.
            if (ptr == null)
            {
                ptr = new GjLevel(sections);
                m_LevelListHead = ptr;
            }
            else
            {
                GjLevel newLevel = new GjLevel(sections);
                ptr.next = newLevel;
                newLevel.prev = ptr;

                ptr = newLevel;
            }

            // Only the node for the highest level number is flagged as last; AdvanceSection reads
            // this flag.
            ptr.IsLastLevel = (i == numLevels);

            if (ptr.IsLastLevel)
            {
                GjDebug.Log("Dorrezo: Last Level = " + ptr.levelNumber);
            }
        }
        // Loads last game
		LoadProgress();
    }

    /// <summary>
    /// Returns the node for a 1-based level number by walking next links from the head, or null for
    /// 0 or a number above the level count. For index 3 the loop follows next twice.
    /// </summary>
    private static GjLevel GetLevel(int index)
    {
        if (index == 0 || index > s_levelsData.GetNumberOfLevels())
        {
            return null;
        }

        if (index == 1)
        {
            return m_LevelListHead;
        }

        int count = 1;
        GjLevel ptr = m_LevelListHead;

        while (count < index)
        {
            ptr = ptr.next;
            ++count;
        }
        return ptr;
    }

    /// <summary>
    /// Moves to the next node in the chain; on the last level next is null, so CurrentLevel becomes
    /// null.
    /// </summary>
    public static void AdvanceLevel()
    {
        CurrentLevel = CurrentLevel.next;
    }

	/// <summary>
	/// Saves through SaveProgress, so CurrentLevel must still have a current section when this
	/// runs.
	/// </summary>
	public static void Finalise ()
	{
		// Saves just in case  ...
		SaveProgress ();
	}

    public static GjLevel GetLevel(int levelNumber, int sectionNumber)
    {
        return null;
    }

    /// <summary>
    /// Copies the current level and section, score, coins, tutorial flags and analytics counters
    /// into saveGame and overwrites the save file. Needs CurrentLevel with a current section of 1
    /// or more, since GetCurrentSection indexes one below it. The headStart flag is left as it is
    /// in saveGame.
    /// </summary>
    public static void   SaveProgress()
    {
		
		saveGame.currentLevel = CurrentLevel.levelNumber;
		// Stores the section's own sectionID, which LoadProgress later passes to
		// SetCurrentSection.
		saveGame.currentSection = CurrentLevel.GetCurrentSection().sectionID;
		saveGame.highScore = GjPlayer.highScore;
		saveGame.coins = GjPlayer.levelCoins;

		int numTutorials = (int)TutorialType.maxTypes;
		// A fresh array sized to the tutorial type count; GjPlayer.tutorialsCompleted must have at
		// least that many entries.
		saveGame.tutorialTypesCompleted = new bool[numTutorials];
		for (int i = 0; i < numTutorials; ++i)
		{
            saveGame.tutorialTypesCompleted[i] = GjPlayer.tutorialsCompleted[i];
		}

        saveGame.totalRuns = GjAnalytics.totalRuns;
        saveGame.runsBetweenHighScores = GjAnalytics.runsBetweenHighScores;
        saveGame.numSessionsNotBoughtHeadStart = GjAnalytics.numSessionsNotBoughtHeadStart;
        saveGame.hasEverBoughtHeadStart = GjAnalytics.hasEverBoughtHeadStart;

        WriteToFile(saveGame);
    }

    /// <summary>
    /// Changes only the head start flag, then writes the whole saveGame, so the other fields go out
    /// as last saved or loaded, not as they are in GjPlayer.
    /// </summary>
    public static void SetAndSaveHeadStart(bool active)
	{
		saveGame.headStart = active;

        WriteToFile(saveGame);        
    }

	#region HEAD START SECTION NUMBER AND COST

	/// <summary>
	/// Maps the saved high score to a head start section: below 20 gives 0, then fixed steps of 15,
	/// 30, 50 and 80 up to 124. From 125 up, the loop grows a score floor by 1.25 and the section
	/// by 1.2, each rounded up to a multiple of 5, while the next floor is still below the score.
	/// </summary>
	public static int GetHeadStartSection()
	{
		int playerBestScore = saveGame.highScore;

		if (playerBestScore < 20)
		{
			return 0; // disable for head start below certain section
		}
		if (playerBestScore >= 20 && playerBestScore < 40)
		{
			return 15;
		}
		if (playerBestScore < 60)
		{
			return 30;
		}
		if (playerBestScore < 100)
		{
			return 50;
		}
		if (playerBestScore < 125)
		{
			return 80;
		}

		int floor   = 100;
		int section = 80;
		int remainder = 0;
		int newRemainder =0;
				
		// For a high score of 200, the floor goes from 100 to 125 and the section from 80 to 96,
		// rounded to 100. Then the floor goes to 157, rounded to 160, and the section to 120. The
		// next floor, 200, is not below 200, so 120 is returned. A score of exactly 125 skips the
		// loop and gives 80.
		while (Mathf.CeilToInt(floor * 1.25f) < playerBestScore)
		{
			// 1:25 way of determining odd scores to stop the tricky numbers at the halfway mark
			floor = Mathf.CeilToInt(floor * 1.25f);
			remainder = floor % 5;
			
			if (remainder > 0)
			{
				floor += (5 - remainder);
			}
			// 1:20 for the section
			section = Mathf.FloorToInt(section * 1.2f);
			newRemainder = section % 5;
			
			if (newRemainder > 0)
			{
				section += 5 - newRemainder;
			}
		}
		
		return section;
	}
		
	/// <summary>
	/// Cost is 1250 below a high score of 125, then grows by 1.05 per floor step, rounded up to a
	/// multiple of 5. The loop tests the current floor rather than the next one, so at 200 it runs
	/// three times where GetHeadStartSection runs twice.
	/// </summary>
	public static int GetHeadStartCost()
	{
		int playerBestScore = saveGame.highScore;

		if (playerBestScore < 125)
		{
			return 1250;
		}

		int floor   = 100;
		int headStartCost = 1250;		
		int remainder = 0;
		int newRemainder = 0;
				
		// For a score of 125, floor 100 is below 125, so the cost becomes 1250 × 1.05 = 1312.5,
		// ceiled to 1313 and rounded to 1315; floor 125 then ends the loop. For 200 the steps give
		// 1315, 1385 and 1455.
		while (floor < playerBestScore)
		{
			// 1:25 way of determining odd scores to stop the tricky numbers at the halfway mark
			floor = Mathf.CeilToInt(floor * 1.25f);
			remainder = floor % 5;
			
			if (remainder > 0)
			{
				floor += (5 - remainder);
			}
			
			// 1:05 for the cost
			headStartCost = Mathf.CeilToInt(headStartCost * 1.05f);
			newRemainder = headStartCost % 5;
			
			if (newRemainder > 0)
			{
				headStartCost += (5 - newRemainder);
			}
		}
		return headStartCost;
	}
	#endregion

    // HEAD START

	public static bool CanBuyHeadStart()
	{
        // Compares against the coins in saveGame, which reflect the last save or load rather than
        // GjPlayer.levelCoins.
        return saveGame.coins >= GetHeadStartCost();
	}

	public static bool HasHeadStart()
    {
        return saveGame.headStart;
    }

    /// <summary>
    /// FileMode.Create makes a new file or truncates the old one, so each write replaces the whole
    /// save.
    /// </summary>
    private static void WriteToFile(GjSaveGame saveGame)
    {
        XmlSerializer ser      = new XmlSerializer(typeof(GjSaveGame));
        FileStream    FStream  = new FileStream(GetSavePath(), FileMode.Create);
        ser.Serialize(FStream, saveGame);
        FStream.Close();
        FStream.Dispose();
    }

    public static string GetSavePath()
    {
        // The save is a file named save.fam in Unity's persistent data folder, joined with the
        // platform's directory separator.
        string savefile = Application.persistentDataPath + Path.DirectorySeparatorChar + "save.fam";
        return savefile;
    }

    /// <summary>
    /// Reads the save file into saveGame, then applies saveGame to CurrentLevel, GjPlayer and
    /// GjAnalytics whether or not the read worked. Returns true only when deserialization finished
    /// without an exception. Needs the level chain from Initialise, since it looks levels up
    /// through GetLevel.
    /// </summary>
    public static bool   LoadProgress()
    {
        XmlSerializer ser     = null;
        FileStream FStream    = null;
        bool loaded = false;

        // Read from file
        try
        {
            ser = new XmlSerializer(typeof(GjSaveGame));
            FStream = new FileStream(GetSavePath(), FileMode.Open);
            XmlReaderSettings readerSettings = new XmlReaderSettings();
            // A null resolver stops the reader from fetching external resources, such as DTDs or
            // entities, named in the file.
            readerSettings.XmlResolver = null;
            saveGame = ser.Deserialize(XmlReader.Create(FStream, readerSettings)) as GjSaveGame;
            loaded = true;
        }
        catch (Exception e)
        {
            // Any failure, such as a missing file on first run or bad XML, is logged, and the
            // earlier saveGame is kept.
            GjDebug.LogError(e);
        }
        finally
        {
            // FStream stays null when opening failed, so only an opened stream is closed.
            if(FStream != null)
            {
                FStream.Close();
                FStream.Dispose();
            }
        }

        // Level 1 section 1 is used unless a game manager exists and asks to resume from the save
        // point.
        int startLevel = 1;
        int startSection = 1;

        if (GjGameManager.Instance != null && GjGameManager.Instance.loadFromSavePoint)
        {
            startLevel = saveGame.currentLevel;
            startSection = saveGame.currentSection;
        }

        CurrentLevel = GetLevel(startLevel);
        CurrentLevel.SetCurrentSection(startSection);
        
		GjPlayer.highScore  = saveGame.highScore;
		GjPlayer.levelCoins = saveGame.coins;
		int numTutorials = (int)TutorialType.maxTypes;
		// Seen flags are rebuilt from the completed flags, so a tutorial counts as seen only when
		// it was completed.
		GjPlayer.tutorialsSeen = new bool[numTutorials];
		bool[] savedTutorials = saveGame.tutorialTypesCompleted;
		for (int i = 0; i < numTutorials; ++i)
		{
			// A null or shorter saved array leaves the remaining types marked not completed
			// instead of reading past its end.
			bool completed = savedTutorials != null && i < savedTutorials.Length && savedTutorials[i];
			GjPlayer.tutorialsCompleted[i] = completed;
            GjPlayer.tutorialsSeen[i] = completed;
        }

        GjAnalytics.totalRuns = saveGame.totalRuns;
        GjAnalytics.runsBetweenHighScores = saveGame.runsBetweenHighScores;
        GjAnalytics.numSessionsNotBoughtHeadStart = saveGame.numSessionsNotBoughtHeadStart;
        GjAnalytics.hasEverBoughtHeadStart = saveGame.hasEverBoughtHeadStart;

        return loaded;
    }

    /// <summary>
    /// Goes back to level 1 section 1, clears player progress and the head start flag, and saves
    /// that state. It then reloads it, so GjPlayer, GjAnalytics and CurrentLevel are set from the
    /// saved data, and finally notifies listeners.
    /// </summary>
    public static void ResetProgress()
    {
        CurrentLevel = GetLevel(1);
        CurrentLevel.SetCurrentSection(1);

        GjPlayer.ResetProgress();
        saveGame.headStart = false;

        SaveProgress();
        LoadProgress();
		if (OnProfileReset != null)
			OnProfileReset ();
    }
}
