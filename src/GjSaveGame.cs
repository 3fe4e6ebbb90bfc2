/*
 * Plain data written to and read from XML by the progress manager; a new instance starts at level
 * 1, section 1.
 */
using System;

[System.Serializable]
public class GjSaveGame
{
    public int currentLevel = 1;
    public int currentSection = 1;
    public int highScore;
    public int coins;
    public bool headStart;
    public bool[] tutorialTypesCompleted;
    public int totalRuns;
    public int runsBetweenHighScores;
    public int numSessionsNotBoughtHeadStart;
    public bool hasEverBoughtHeadStart;
}
