/*
 * Builds level data, generators and power-up state straight from the JSON assets under
 * Resources/LevelsData and checks their outputs. The random-generation tests fix the seed with
 * Random.InitState, so their output repeats between runs. The other tests launch the game through
 * TestGame and read the live level, power-ups or parallax. Level installs a hand-made GjLevel as
 * the current level at section 1, so code that reads the current level sees exactly these
 * sections.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The rules a run rests on: section generation, power-up expiry, section advance, the aberration
// bonus and the parallax step.
public class GenerationTests
{
    /// <summary>
    /// Loads a text asset by name from Resources/LevelsData and returns its text.
    /// </summary>
    static string Data(string name) => Resources.Load<TextAsset>("LevelsData/" + name).text;

    static GjLevel Level(params GjLevelData[] sections)
    {
        // The chained assignment sets the static current level and the local variable to the same
        // object.
        GjLevel level = GjGameProgressManager.CurrentLevel = new GjLevel(sections.ToList());
        level.SetCurrentSection(1);
        return level;
    }

    [Fact]
    public void EachGrammarWritesAllAndOnlyItsOwnActions()
    {
        Random.InitState(1);
        // Indexed by the grammar enum's value through the cast below, so the order of this array
        // must follow that enum.
        string[] actions = { "JRjrw", "JRw", "Jjw", "Jw", "Rrw", "Rw" };
        for (int g = 0; g < actions.Length; g++)
        {
            var generator = new GjLevelData { geomGenGrammar = (GjGeomGenerationGrammar)g }.GetR2ActionsGrammar();
            // 60 calls over the same 14-slot pattern cycle through the three difficulties; each
            // call writes one action per slot, so 60 * 14 = 840 characters.
            string written = string.Concat(Enumerable.Range(0, 60).Select(i => generator.GenerateActions("--_-_---__--_-", (GjDifficulty)(i % 3))));
            Assert.Equal(60 * 14, written.Length);
            // Both sides are sorted sets of characters, so the grammar must use every listed
            // action and no other.
            Assert.Equal(actions[g].OrderBy(c => c), written.Distinct().OrderBy(c => c));
        }
    }

    [Fact]
    public void ThePatternGeneratorFillsExactlyTheAskedSlots()
    {
        var patterns = ScriptableObject.CreateInstance<GjRythmPatternsDB>();
        // JsonUtility cannot create a ScriptableObject with FromJson, so the instance is made
        // first and filled with FromJsonOverwrite.
        JsonUtility.FromJsonOverwrite(Data("RythmPatterns"), patterns);
        var generator = new GjRythmBasedPatternGenerator(patterns);
        Random.InitState(1);
        for (int slots = 4; slots <= 14; slots++)
        {
            foreach (float density in new[] { 0.5f, 0.8f, 1f })
            {
                string pattern = generator.GetNextPattern((GjDifficulty)(slots % 3), slots, density);
                // Only '-' and '_' may appear, and at least one '-' must.
                Assert.Matches("^[-_]*-[-_]*$", pattern);
                Assert.Equal(slots, pattern.Length);
            }
        }
    }

    [Fact]
    public void PillsFillEmptySlotsAsTheDensitySaysAndTheCompoundObstacleReplacesItsPattern()
    {
        Level(new GjLevelData { levelID = 1, sectionID = 1, geomGenGrammar = GjGeomGenerationGrammar.NoAberrationsGrammar });
        var stage = new GjLevelGeneratorGeometryStage(JsonUtility.FromJson<GjLevelGeometryDB>(Data("GeometryDB")));
        var any = GjLevelData.AllowedObstacleObjectFlags.any;
        // Passed by ref, so each call receives the width left by the one before.
        float width = 0f;
        foreach (float density in new[] { 0f, 1f })
        {
            var spawners = stage.GenerateObstacles("Castle", "-_-__-_", GjDifficulty.Medium, 0f, ref width, density, 0f, 0f, any, 300f);
            // The pattern has four '_' slots; at density 0 none of them gets a collectable, and at
            // density 1 each one that no power-up takes gets one.
            Assert.Equal(density * (4 - spawners.Count(s => s is GjPowerUpSpawner)), spawners.Count(s => s is GjCollectableSpawner));
        }
        // The argument set to 1 here is the one the next test fills from
        // compoundObstacleSpawnChance, so the compound obstacle is certain and replaces the
        // pattern as the first spawner.
        Assert.Equal("SP_Double", stage.GenerateObstacles("Castle", "--_-_", GjDifficulty.Medium, 0f, ref width, 0f, 0f, 1f, any, 300f)[0].name);
    }

    [Fact]
    public void TheOnlyDucksSectionNeverHoldsAnObstacleThatNeedsAJump()
    {
        TestGame.Launch();
        GjGameProgressManager.CurrentLevel.SetCurrentSection(4);
        GjLevelData section = GjGameProgressManager.CurrentLevel.GetCurrentSection();
        Assert.Equal(GjGeomGenerationGrammar.OnlyDucksGrammar, section.geomGenGrammar);
        var stage = new GjLevelGeneratorGeometryStage(JsonUtility.FromJson<GjLevelGeometryDB>(Data("GeometryDB")));
        float width = 0f;
        // One hundred repetitions give the random obstacle choice many chances to pick a type that
        // needs a jump.
        var spawners = Enumerable.Range(0, 100).SelectMany(i => stage.GenerateObstacles(section.tileSet, "--_--_-", section.difficulty, 0f, ref width,
            0f, 0f, section.compoundObstacleSpawnChance, section.allowedObstacleTypes, 300f));
        Assert.Equal(new[] { "SP_Roll" }, spawners.OfType<GjObstacleSpawner>().Select(s => s.name).Distinct());
    }

    [Fact]
    public void PowerUpsExpireAfterTheirSectionCountFromTheirLastPickUp()
    {
        var powerUps = new PowerUps();
        JsonUtility.FromJsonOverwrite(Data("PowerUps"), powerUps);
        powerUps.Set(PowerUpFlags.speed_bomb);
        powerUps.Set(PowerUpFlags.coin_magnet);
        powerUps.Set(PowerUpFlags.time_slow);
        // Each market hit expires one flag, the one picked up longest ago.
        Assert.Equal(PowerUpFlags.speed_bomb, powerUps.OnMarketHit());
        // Picking up time_slow again moves it behind coin_magnet, so coin_magnet expires next.
        powerUps.Set(PowerUpFlags.time_slow);
        Assert.Equal(PowerUpFlags.coin_magnet, powerUps.OnMarketHit());
        Assert.Equal(PowerUpFlags.time_slow, powerUps.OnMarketHit());
        Assert.False(powerUps.AnyFlagSet());
    }

    [Fact]
    public void SectionsAdvanceAfterTheirRepeatsButNotPastAnUncompletedTutorialOrAFreeRetry()
    {
        GjGameProgressManager.saveGame = new GjSaveGame();
        GjPlayer.ResetProgress();
        // Starts from an empty save with progression allowed.
        GjPlayer.CanProgressToNexSection = true;
        GjLevel level = Level(new GjLevelData { levelID = 1, sectionID = 1, repeatCount = 2 },
            new GjLevelData { levelID = 1, sectionID = 2, isFTUE = true, FTUEType = TutorialType.duck }, new GjLevelData { levelID = 1, sectionID = 3 });
        int[] sections = new int[5];
        for (int i = 0; i < 5; i++)
        {
            // The |= leaves the flag true from the fourth pass onward.
            GjPlayer.tutorialsSeen[1] |= i == 3;
            GjPlayer.MarkCompletedSectionTutorialsAsCompleted();
            // Only the last pass forbids progression.
            GjPlayer.CanProgressToNexSection = i != 4;
            level.AdvanceSection();
            sections[i] = level.CurrentSectionNumber;
        }
        // Trace: pass 1 uses up a repeat of section 1; pass 2 moves to 2; pass 3 stays at 2
        // because its tutorial is unseen; pass 4 moves to 3; pass 5 stays at 3 because progression
        // is forbidden.
        Assert.Equal(new[] { 1, 2, 2, 3, 3 }, sections);
        // At the last section, with progression still forbidden, AdvanceSection returns null.
        Assert.Null(level.AdvanceSection());
    }

    [Fact]
    public void TheAberrationBonusTurnsIntoSuperSizeAtThePowerUpPoints()
    {
        TestGame.Launch();
        TestGame.Run("click OnTapToRunClick");
        PowerUps powerUps = GjGameManager.Instance.powerUps;
        // One point below the threshold must not grant the power-up yet.
        GjPlayer.aberrationBonus = GjGameManager.aberrationPowerupPoints - 1;
        Assert.False(powerUps.IsSet(PowerUpFlags.super_size_invincible));
        // Reaching the threshold through the increment grants super size and resets the bonus to
        // 0.
        GjPlayer.aberrationBonus++;
        Assert.True(powerUps.IsSet(PowerUpFlags.super_size_invincible));
        Assert.Equal(0, GjPlayer.aberrationBonus);
        Assert.Equal(1200f, GjParallax.Instance.ScrollerScript.scrollVector.x);
    }

    [Fact]
    public void AParallaxStepMovesLayersByScrollTimesBaseSpeedOverWeight()
    {
        TestGame.Launch();
        TestGame.StartRun();
        GjParallax p = GjParallax.Instance;
        // The scroller is disabled so that only the explicit Scroll below moves the layers during
        // the step.
        p.ScrollerScript.enabled = false;
        GjParallax.Scroll(new Vector2(16f, 0f));
        Transform[] layers = { p.ObstaclesRoot, p.SecondaryForegroundRoot, p.MasterBackgroundRoot, p.SecondaryMasterBackgroundRoot };
        // Adds a layer's texture offset to its position when it has a renderer, so both moving and
        // texture-scrolled layers are measured.
        System.Func<float[]> at = () => layers.Select(t => t.localPosition.x + (t.GetComponent<Renderer>()?.material.GetTextureOffset("_MainTex").x ?? 0f)).ToArray();
        float[] before = at();
        Engine.Step();
        // The first two layers move by -16 and -8 in position; the two backgrounds move by 16/800
        // divided by 4 and by 8 in texture offset.
        float[] step = { -16f, -8f, 16f / 800f / 4f, 16f / 800f / 8f };
        // The comparison uses four decimal places to absorb float error.
        Assert.All(Enumerable.Range(0, 4), i => Assert.Equal(step[i], at()[i] - before[i], 4));
    }
}
