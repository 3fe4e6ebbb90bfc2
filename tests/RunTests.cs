/*
 * Drives whole runs of the game through TestGame and checks section generation, input, power-ups,
 * tutorials, scrolling effects, scene loading and single-instance managers. Most tests go through
 * Start, which launches from a save or fresh, turns on god mode and taps to run. They then wait on
 * frame-stepped conditions through WaitFor or on fixed Commands.Wait times. The static shortcuts
 * re-read the current level, both players, the power-ups and the parallax on every use, so they
 * follow whatever the latest launch built. The last two tests build one component on a plain
 * launch and step frames directly.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Obj = UnityEngine.Object;

// The jobs of a run, played through the start.
public class RunTests
{
    // Taps to run in god mode, from a save with every tutorial completed unless asked otherwise.
    static void Start(InputMode mode = InputMode.Tap, bool tutorialsDone = true)
    {
        if (tutorialsDone)
        {
            // Veteran(0) writes a save with zero coins and all three tutorial types completed, and
            // LaunchWithSave puts it in a new data folder before launching.
            TestGame.LaunchWithSave(TestGame.Veteran(0), mode);
        }
        else
        {
            // A plain launch gets a fresh data folder with no save, so the tutorials play.
            TestGame.Launch(mode);
        }
        // Set after launching because Launch resets GodMode to false.
        GjGameManager.GodMode = true;
        // Unlike TestGame.StartRun this does not wait out the intro, so tests that need the run
        // going add their own four-second wait.
        TestGame.Run("click OnTapToRunClick");
    }

    static void WaitFor(Func<bool> done)
    {
        // WaitUntil steps sixty frames per second, so 40 seconds allows up to 2400 frames before
        // the test fails.
        Assert.True(TestGame.WaitUntil(done, 40f), "timed out");
    }

    static int Section => GjGameProgressManager.CurrentLevel.CurrentSectionNumber;
    static GjPlayer[] Players => new[] { GjPlayerController.instance.playerWhite, GjPlayerController.instance.playerBlack };
    static PowerUps PowerUps => GjGameManager.Instance.powerUps;
    static GjParallax Parallax => GjParallax.Instance;
    static int Count(GjPlayer player, string trigger) => player.GetComponent<Animator>().triggers.Count(t => t == trigger);
    static float X(Component c) => c.transform.position.x;

    [Fact]
    public void SectionsAreGeneratedAheadWithTheirGrammarsPillsTilesAndEndMarker()
    {
        Start();
        WaitFor(() => Section == 4);
        GjLevel level = GjGameProgressManager.CurrentLevel;
        // The markers bound section 4, which is already generated while the players are still
        // behind its start.
        float start = X(level.currentSectionStartMarker.transform), end = X(level.currentSectionEndMarker.transform);
        Assert.True(start > X(Players[0]));
        GjSpawner[] made = Parallax.ObstaclesRoot.GetComponentsInChildren<GjSpawner>().Where(s => X(s) > start).ToArray();
        float[] xs = made.Select(X).ToArray();
        // Sorting and removing duplicates must give back the same sequence, so spawners must be
        // strictly increasing in x, with no two at one place.
        Assert.Equal(xs.OrderBy(x => x).Distinct(), xs);
        Assert.True(xs.Last() < end);
        // Every obstacle spawner in the section must be the same roll obstacle.
        Assert.Equal(new[] { "SP_Roll" }, made.OfType<GjObstacleSpawner>().Select(s => s.name).Distinct());
        Assert.Contains(made, s => s is GjCollectableSpawner);
        Assert.True(made.OfType<GjPowerUpSpawner>().Count() <= 1);
        // Foreground tiles must also have been placed inside the section.
        Assert.Contains(Parallax.ForegroundRoot.GetComponentsInChildren<GjSpawner>(), s => X(s) > start && X(s) < end);
        TestGame.NoErrors();
    }

    [Theory]
    [InlineData(InputMode.Tap, "Up", "Down")]
    [InlineData(InputMode.Tap, "finger Button_Jump", "finger Button_Duck")]
    [InlineData(InputMode.Swipe, "swipe up", "swipe down")]
    [InlineData(InputMode.Pinch, "pinch up", "pinch down")]
    public void JumpAndDuckInputsMoveBothPlayersAfterTheIntroButNotUnderSuperSize(InputMode mode, string jump, string duck)
    {
        Start(mode);
        TestGame.Run(jump);
        // A jump tapped during the intro must not trigger the animator.
        Assert.Equal(0, Count(Players[0], "Jump"));
        Commands.Wait(4f);
        TestGame.Run(jump);
        TestGame.Run(duck);
        // One jump and one duck must reach both players, each with its particle effect playing.
        Assert.All(Players, p => Assert.True(Count(p, "Jump") == 1 && Count(p, "Duck") == 1 && p.m_particleFxJump.isPlaying && p.m_particleFxSlide.isPlaying));
        PowerUps.Set(PowerUpFlags.super_size_invincible);
        TestGame.Run(jump);
        // Under super size the count stays at one, so the third jump input is ignored.
        Assert.Equal(1, Count(Players[0], "Jump"));
        TestGame.NoErrors();
    }

    [Fact]
    public void PillsPowerUpsFakesAndRealObstaclesDoWhatTheyShould()
    {
        Start();
        WaitFor(() => GjPlayer.levelCoins > 0);
        // The first pill gives exactly one coin.
        Assert.Equal(1, GjPlayer.levelCoins);
        PowerUps.Set(PowerUpFlags.coin_doubler);
        WaitFor(() => GjPlayer.levelCoins > 1);
        // With the doubler set, the next pickup adds two, so the total goes from 1 to 3.
        Assert.Equal(3, GjPlayer.levelCoins);
        PowerUps.Unset(PowerUpFlags.coin_doubler);
        WaitFor(() => PowerUps.IsSet(PowerUpFlags.coin_doubler));
        PowerUps.Set(PowerUpFlags.coin_magnet);
        PowerUps.Set(PowerUpFlags.speed_bomb);
        // The magnet shows up as a pill pulled away from its spawn-local origin.
        WaitFor(() => Obj.FindObjectsOfType<GjSubCollectable>().Any(p => p.transform.localPosition != Vector3.zero));
        // The speed bomb shows up as an obstacle whose renderer has been turned off.
        WaitFor(() => Obj.FindObjectsOfType<GjSubObstacle>().Any(o => !o.GetComponent<Renderer>().enabled));
        WaitFor(() => GjPlayer.aberrationBonus > 0);
        // Without god mode the next obstacle must kill the player.
        GjGameManager.GodMode = false;
        WaitFor(() => GjPlayerController.instance.IsPlayerDead());
        TestGame.NoErrors();
    }

    [Fact]
    public void EndMarkersScoreSaveExpirePowerUpsRepeatSectionsFlipAndBoss()
    {
        Start();
        Commands.Wait(4f);
        PowerUps.Set(PowerUpFlags.coin_magnet);
        WaitFor(() => Section == 2);
        // Reaching section 2 means one end marker has been passed, scoring one point.
        Assert.Equal(1, GjPlayer.levelScore);
        // The save on disk must already record the new section.
        Assert.Contains("<currentSection>2<", File.ReadAllText(GjGameProgressManager.GetSavePath()));
        Assert.True(PowerUps.IsSet(PowerUpFlags.coin_magnet));
        WaitFor(() => Section == 3);
        // The magnet set during section 1 must have expired by section 3.
        Assert.False(PowerUps.IsSet(PowerUpFlags.coin_magnet));
        WaitFor(() => Section == 5);
        Assert.Equal(5, GjPlayer.levelScore);
        Commands.Wait(1f);
        GjGameManager g = GjGameManager.Instance;
        // An up vector pointing almost straight down means each camera has been flipped upside
        // down by section 5.
        Assert.All(new[] { g.mainCamera, g.bgCamera, g.fgCamera }, c => Assert.True(c.transform.up.y < -0.99f));
        Material sky = Parallax.MasterBackgroundRoot.GetComponent<Renderer>().material;
        // The null-conditional guards against a material without a shader before the boss section.
        Assert.NotEqual("Custom/BossLevel", sky.shader?.name);
        WaitFor(() => Section == 6);
        Commands.Wait(1f);
        // The same material instance must have switched to the boss shader once section 6 starts.
        Assert.Equal("Custom/BossLevel", sky.shader.name);
        TestGame.NoErrors();
    }

    [Fact]
    public void SlowTimeHoldsUntilThePowerUpExpires()
    {
        Start();
        Commands.Wait(4f);
        TestGame.Run("S");
        // The key command turns on slow time, and the timescale must match the power-up's slow
        // value exactly.
        Assert.Equal(PowerUps.slowTimeScale, Time.timeScale);
        WaitFor(() => Section == 2);
        Commands.Wait(1f);
        // Crossing into a new section must not restore normal speed while the power-up is still
        // set.
        Assert.Equal(PowerUps.slowTimeScale, Time.timeScale);
        WaitFor(() => !PowerUps.IsSet(PowerUpFlags.time_slow));
        Commands.Wait(0.1f);
        // A short wait after the flag clears lets the game return to its own timescale.
        Assert.Equal(GjGameManager.Instance.gameTimeScale, Time.timeScale);
    }

    [Fact]
    public void APickedUpFlipWorldFlipsTheCameras()
    {
        Start();
        Commands.Wait(4f);
        GjGameManager g = GjGameManager.Instance;
        Camera[] cameras = { g.mainCamera, g.bgCamera, g.fgCamera };
        Assert.All(cameras, c => Assert.True(c.transform.up.y > 0.99f));
        GameObject powerUp = (GameObject)Obj.Instantiate(Resources.Load("PowerUps/PowerUp_flip_world"));
        powerUp.transform.parent = Parallax.ObstaclesRoot;
        // The pickup is placed 150 units ahead of the first player on the obstacles root so the
        // run carries it into the player.
        powerUp.transform.position = new Vector3(X(Players[0]) + 150f, 0f, 0f);
        WaitFor(() => PowerUps.IsSet(PowerUpFlags.flip_world));
        // Once the flag is set, all three cameras must finish flipping within two seconds, which
        // is 120 frames.
        Assert.True(TestGame.WaitUntil(() => cameras.All(c => c.transform.up.y < -0.99f), 2f));
        TestGame.NoErrors();
    }

    [Fact]
    public void TutorialsPauseUntilTheirInputAfterHalfASecondAndCompleteAtTheSectionEnd()
    {
        Start(tutorialsDone: false);
        WaitFor(() => GjPlayer.tutorialShowing[0]);
        // A showing tutorial freezes time.
        Assert.Equal(0f, Time.timeScale);
        TestGame.Run("Up");
        // Input within the first half second is ignored and the tutorial stays up.
        Assert.True(GjPlayer.tutorialShowing[0]);
        Commands.Wait(0.5f);
        TestGame.Run("Up");
        Assert.False(GjPlayer.tutorialShowing[0]);
        // The accepted tap resumes time and makes the second player jump.
        Assert.True(Time.timeScale > 0f && Count(Players[1], "Jump") == 1);
        // A tutorial counts as seen once answered but only completes at the section end.
        Assert.True(GjPlayer.tutorialsSeen[0] && !GjPlayer.tutorialsCompleted[0]);
        WaitFor(() => Section == 2);
        Assert.True(GjPlayer.tutorialsCompleted[0]);
        WaitFor(() => GjPlayer.tutorialShowing[1]);
        Commands.Wait(0.5f);
        TestGame.Run("finger Button_Jump");
        // The jump button answers the second tutorial's jump part without closing it, and the duck
        // button follows.
        Assert.True(GjPlayer.tutorialShowing[1] && Count(Players[1], "Jump") == 1);
        TestGame.Run("finger Button_Duck");
        Assert.Equal(1, Count(Players[1], "Duck"));
        WaitFor(() => GjPlayer.tutorialShowing[2]);
        Commands.Wait(0.5f);
        TestGame.Run("finger");
        Assert.False(GjPlayer.tutorialShowing[2]);
        TestGame.NoErrors();
    }

    [Fact]
    public void LayersScrollFakesFlickerPropsObeyTheManagerParticlesReturnAndDeathZooms()
    {
        Start();
        Func<AnimBGTyper[]> props = () => Parallax.ForegroundRoot.GetComponentsInChildren<AnimBGTyper>(true);
        // Foreground props start inactive and must become active later under the manager.
        Assert.True(props().Length > 0 && props().All(p => !p.gameObject.activeSelf));
        WaitFor(() => GjPlayer.levelCoins > 0);
        // A negative x on the obstacles root shows it has scrolled left.
        Assert.True(X(Parallax.ObstaclesRoot) < 0f);
        Assert.True(Parallax.MasterBackgroundRoot.GetComponent<Renderer>().material.GetTextureOffset("_MainTex").x > 0f);
        // Single requires exactly one coin-collect particle playing right after a pickup.
        ParticleSystem coin = Obj.FindObjectsOfType<GjPoolableParticle>().Select(p => p.GetComponent<ParticleSystem>()).Single(p => p.name.StartsWith("CoinCollect") && p.isPlaying);
        Commands.Wait(1.1f);
        // After 1.1 seconds that pooled particle must have stopped.
        Assert.False(coin.isPlaying);
        WaitFor(() => Obj.FindObjectOfType<HologramFx>() != null);
        Commands.Wait(0.1f);
        Material hologram = Obj.FindObjectOfType<HologramFx>().GetComponent<Renderer>().material;
        Assert.Equal("Custom/hologramShader", hologram.shader.name);
        // Sixty samples 0.05 seconds apart cover three seconds, and more than two distinct alpha
        // values show the hologram flickering rather than toggling between two states.
        Assert.True(Enumerable.Range(0, 60).Select(i => { Commands.Wait(0.05f); return hologram.GetFloat("_Alpha"); }).Distinct().Count() > 2);
        Assert.Contains(props(), p => p.gameObject.activeSelf);
        TestGame.Run("K");
        Commands.Wait(1.5f);
        // The kill command must zoom the camera to 80 percent of 360, which is 288, compared to
        // one decimal place.
        Assert.Equal(360f * 0.8f, GjGameManager.Instance.mainCamera.orthographicSize, 1);
        TestGame.NoErrors();
    }

    [Fact]
    public void TilesFromAFileKeepTheirScaleAndRotationAndATileWithoutAPrefabLoads()
    {
        Start();
        // The scene text is registered as a resource so that LoadScene can read it without a file.
        Engine.RegisterResource("Levels/Test_tiles", new TextAsset("<SceneData><data>"
            + "<TileData><name>Turned</name><prefabPath>Tiles/Tile_Wall</prefabPath><layer>Foreground</layer>"
            + "<scale><x>2</x><y>2</y><z>1</z></scale><eulerAngles><x>0</x><y>0</y><z>90</z></eulerAngles></TileData>"
            + "<TileData><name>Group</name><prefabPath></prefabPath><layer>Foreground</layer></TileData></data></SceneData>"));
        AsyncLoaderTask task = SceneSerializer.Instance.LoadScene("Levels/Test_tiles.xml", null, false);
        WaitFor(() => task.Done);
        Assert.True(task.Success);
        // The loaded tile is found under an SP_ prefix on its name.
        Transform turned = Parallax.ForegroundRoot.Find("SP_Turned");
        Assert.Equal(new Vector3(2f, 2f, 1f), turned.localScale);
        // The rotation is checked to three decimal places because euler angles come back as
        // floats.
        Assert.Equal(90f, turned.localEulerAngles.z, 3);
        // A tile with an empty prefab path must still produce an object.
        Assert.NotNull(Parallax.ForegroundRoot.Find("SP_Group"));
        TestGame.NoErrors();
    }

    [Fact]
    public void TwoTapsInTheIntroSkipItOnce()
    {
        Start();
        WaitFor(() => Obj.FindObjectOfType<GjSkipIntroAnimation>() != null);
        TestGame.Run("tap");
        Commands.Wait(0.5f);
        TestGame.Run("tap");
        WaitFor(() => TestGame.State == GjGameManager.GjGameState.eStateRun);
        // WaitUntil returns false only if the state never leaves the run for two seconds, so the
        // second tap must not skip or restart again.
        Assert.False(TestGame.WaitUntil(() => TestGame.State != GjGameManager.GjGameState.eStateRun, 2f));
        TestGame.NoErrors();
    }

    [Fact]
    public void ASecondFaderOrGameManagerLeavesTheFirstInChargeAndAFadeMayStartTheNext()
    {
        Start();
        Commands.Wait(1f);
        GjDarthFader fader = GjDarthFader.instance;
        GjGameManager manager = GjGameManager.Instance;
        Obj.Instantiate(fader.gameObject);
        // A duplicate fader and a new manager must not replace the existing singletons.
        new GameObject("GameManager").AddComponent<GjGameManager>();
        Commands.Wait(0.5f);
        Assert.Same(fader, GjDarthFader.instance);
        Assert.Same(manager, GjGameManager.Instance);

        bool second = false;
        // The second fade starts from inside the first fade's completion callback.
        fader.PlayFadeTween(() => fader.PlayFadeTween(() => second = true));
        WaitFor(() => second);
        TestGame.NoErrors();
    }

    [Fact]
    public void ADragonPastItsEndWaitsOnceBeforeItFliesFromItsStartAgain()
    {
        TestGame.Launch();
        AnimDragon dragon = new GameObject("Dragon").AddComponent<AnimDragon>();
        dragon.velocity = new Vector3(-10f, 0f, 0f);
        dragon.startX = 100f;
        dragon.waitTimeMin = 0.5f;
        dragon.waitTimeMax = 1f;
        dragon.transform.position = new Vector3(100f, 0f, 0f);
        var resetFrom = new System.Collections.Generic.List<float>();
        // 300 frames is five seconds at sixty frames per second.
        for (int i = 0; i < 300; i++)
        {
            float x = dragon.transform.position.x;
            Engine.Step();
            // A rise in x between frames marks a reset to the start, and the position before it is
            // kept.
            if (dragon.transform.position.x > x)
            {
                resetFrom.Add(x);
            }
        }
        Assert.NotEmpty(resetFrom);
        // Every reset must come from past -250, well beyond the start at 100, so the dragon does
        // not jump back early.
        Assert.All(resetFrom, x => Assert.True(x < -250f));
    }

    [Fact]
    public void AShakeMovesEachCameraAboutItsOwnPlaceAndPutsItBack()
    {
        TestGame.Launch();
        GameObject rig;
        Camera camera;
        using (Engine.Assets())
        {
            rig = new GameObject("Rig");
            camera = new GameObject("Camera").AddComponent<Camera>();
            camera.transform.parent = rig.transform;
            // The camera rests 300 up and 10 back, so the shake is checked about its own place
            // rather than the rig's origin.
            camera.transform.localPosition = new Vector3(0f, 300f, -10f);
            rig.AddComponent<GjCameraShaker>().cameras = new[] { camera };
        }
        Engine.Load(rig);
        // One frame runs before Shake, so the shaker has had a frame with the camera at its
        // resting place.
        Engine.Step();
        GjCameraShaker shaker = rig.GetComponent<GjCameraShaker>();
        shaker.Shake();
        for (int i = 0; i < 30; i++)
        {
            Engine.Step();
            // Comparing squared distance with the squared shake amount keeps each offset within
            // shakeAmount without a square root.
            Assert.InRange(Vector3.SqrMagnitude(camera.transform.localPosition - new Vector3(0f, 300f, -10f)), 0f, shaker.shakeAmount * shaker.shakeAmount);
        }
        Commands.Wait(shaker.shakeTime);
        // After the shake time the camera must be back exactly where it started.
        Assert.Equal(new Vector3(0f, 300f, -10f), camera.transform.localPosition);
    }
}
