// The InGame scene: parallax layers, cameras, the two players, the game manager with its level
// generator and data, and the managers the scripts look up.
using System.Collections.Generic;
using UnityEngine;

// The players' jump and duck clips: for a moment the box rises (mirrored for the black player) or
// shrinks towards the ground.
public class PlayerMotion : StateMachineBehaviour
{
    public float side = 1f;
    float m_timer;
    string m_state;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Run follows a jump or duck that is still playing, as the clip's exit would.
        if (stateInfo.name == "Run" && m_timer > 0f)
        {
            return;
        }
        m_state = stateInfo.name;
        m_timer = 0.6f;
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        m_timer -= Time.deltaTime;
        bool jump = m_timer > 0f && m_state == "Jump";
        bool duck = m_timer > 0f && m_state == "Duck";
        BoxCollider box = animator.GetComponent<BoxCollider>();
        box.center = new Vector3(0f, (jump ? 130f : duck ? -25f : 0f) * side, 0f);
        box.size = new Vector3(60f, duck ? 50f : 100f, 10f);
    }
}

public static partial class Scenes
{
    static GjPlayer Player(GameObject parent, string name, bool white, float y)
    {
        GameObject go = Obj(name, parent, -300f, y);
        PlayerMotion motion = ScriptableObject.CreateInstance<PlayerMotion>();
        motion.side = white ? 1f : -1f;
        go.AddComponent<Animator>().behaviours.Add(motion);
        go.AddComponent<AudioSource>();
        go.AddComponent<SpriteRenderer>();
        Box(go, 60f, 100f);
        Tween(go, 1.5f, 0.5f);
        GjPlayer player = go.AddComponent<GjPlayer>();
        player.m_isWhiteCharacter = white;
        player.m_healthBar = Obj("Fill", Obj("HealthBar", go));
        player.m_particleFx = Particles(go, "Fx_Run");
        player.m_particleFxJump = Particles(go, "Fx_Jump");
        player.m_particleFxSlide = Particles(go, "Fx_Slide");
        player.m_particleFxPowerup = Particles(go, "Fx_PowerUp");
        player.painClip = Clip("pain");
        player.collectClip = Clip("collect");
        player.aberrationClip = Clip("aberration");
        player.powerUpClip = Clip("powerUp");
        player.powerDownClip = Clip("powerDown");
        player.growUpClip = Clip("growUp");
        player.shrinkDownClip = Clip("shrinkDown");
        return player;
    }

    static Camera Cam(GameObject parent, string name)
    {
        GameObject go = Obj(name, parent);
        Camera camera = go.AddComponent<Camera>();
        Anim(go, "TutorialCameraAnim", 1f);
        return camera;
    }

    static GameObject Pooled(string name)
    {
        GameObject go = Obj(name);
        go.AddComponent<ParticleSystem>();
        go.AddComponent<GjPoolableParticle>();
        return go;
    }

    static void BuildInGame()
    {
        List<GameObject> roots = new List<GameObject>();
        using (Engine.Assets())
        {
            GameObject parallax = BuildParallax();
            roots.Add(parallax);

            GameObject cameras = Obj("Cameras");
            roots.Add(cameras);
            cameras.AddComponent<GjTutorialCameraAnimator>();
            Camera main = Cam(cameras, "Main Camera");
            main.tag = "MainCamera";
            Camera[] all = { main, Cam(cameras, "BG Camera"), Cam(cameras, "FG Camera") };
            parallax.GetComponent<GjParallax>().m_camera = main;

            GameObject players = Obj("Players");
            roots.Add(players);
            players.AddComponent<AudioSource>();
            GjPlayerController controller = players.AddComponent<GjPlayerController>();
            controller.playerWhite = Player(players, "Player_White", true, 60f);
            controller.playerBlack = Player(players, "Player_Black", false, -60f);

            GjCameraDeathAnim deathAnim = cameras.AddComponent<GjCameraDeathAnim>();
            deathAnim.mCameras = all;
            deathAnim.mMaskObjectTr = Obj("Mask", cameras).transform;
            deathAnim.mGroundTr = Obj("Ground", cameras).transform;
            deathAnim.mTargetPosition = controller.playerWhite.transform;
            deathAnim.mAnimDuration = 1f;
            deathAnim.mTimeSlowTarget = 0.5f;
            deathAnim.mTargetZoomPercent = 0.8f;
            deathAnim.mPositionCurve = Curve(0f, 1f);
            deathAnim.mZoomCurve = Curve(0f, 1f);
            deathAnim.mTimeSlowCurve = Curve(0f, 1f);

            GameObject fader = Obj("DarthFader");
            roots.Add(fader);
            GjDarthFader darth = fader.AddComponent<GjDarthFader>();
            Tween(fader, 1f, 0.25f).onFinished.Add(darth.OnTweenFinish);

            GameObject ambient = Obj("AmbientAudio");
            roots.Add(ambient);
            ambient.AddComponent<Animator>();
            ambient.AddComponent<GjAmbientAudioManager>();

            GameObject managers = Obj("Managers");
            roots.Add(managers);
            // above the obstacles, which it finds among its children
            parallax.AddComponent<GjObstacleManager>();
            Obj("CollectablesManager", managers).AddComponent<GjCollectablesManager>();
            TextManager texts = Obj("TextManager", managers).AddComponent<TextManager>();
            for (int i = 0; i < texts.m_textSpec.Length; i++)
            {
                texts.m_textSpec[i] = new TextManager.TextSpec();
            }
            GameObject pools = Obj("PoolManager", managers);
            pools.AddComponent<GjPoolManager>();
            GjPoolCollection particles = Obj("Particles", pools).AddComponent<GjPoolCollection>();
            particles.collectionID = "Particles";
            particles.expandable = true;
            particles.pools = new[]
            {
                new GjPool { id = "CoinCollect", prefab = Pooled("CoinCollect"), size = 4 },
                new GjPool { id = "Poof", prefab = Pooled("Poof"), size = 4 },
                new GjPool { id = "CollectEnergy", prefab = Pooled("CollectEnergy"), size = 4 }
            };
            InGameMusicController music = Obj("Music", managers).AddComponent<InGameMusicController>();
            music.source = music.gameObject.AddComponent<AudioSource>();
            music.mus_restart = Clip("restart");
            music.mus_basicLoops = new List<AudioClip> { Clip("loop1"), Clip("loop2") };
            music.mus_specialLoops = new List<AudioClip> { Clip("special") };
            music.mus_death = Clip("death");

            GameObject game = Obj("GameManager");
            roots.Add(game);
            GjGameManager manager = game.AddComponent<GjGameManager>();
            manager.isTestScene = false;
            manager.mainCamera = all[0];
            manager.bgCamera = all[1];
            manager.fgCamera = all[2];
            manager.playerCntrl = controller;
            JsonUtility.FromJsonOverwrite(Text("LevelsData/PowerUps"), manager.powerUps);
            AnimBGManager.AnimBGTypeSpec[] specs = new AnimBGManager.AnimBGTypeSpec[4];
            for (int i = 0; i < specs.Length; i++)
            {
                specs[i] = new AnimBGManager.AnimBGTypeSpec { m_type = (AnimBGManager.AnimBGTypes)i, m_spec = new AnimBGManager.AnimBGSpec { m_probability = 0.5f, m_respawnTime = 2f } };
            }
            Set(game.AddComponent<AnimBGManager>(), "m_animBGSpecs", specs);
            GjLevelGenerator generator = game.AddComponent<GjLevelGenerator>();
            Transform layers = parallax.transform;
            GameObject levelStart = Obj("LevelStart");
            roots.Add(levelStart);
            Set(generator, "m_levelStart", levelStart.transform);
            generator.m_obstaclesLayer = layers.Find("ScrollLayer: Obstacles").GetComponent<GjParallaxLayer>();
            generator.m_foregroundLayer = layers.Find("ScrollLayer: Foreground").GetComponent<GjParallaxLayer>();
            Set(generator, "m_defaultRythmPatternsDB", JsonUtility.FromJson<GjRythmPatternsDB>(Text("LevelsData/RythmPatterns")));
            Set(generator, "m_defaultGeometryDB", JsonUtility.FromJson<GjLevelGeometryDB>(Text("LevelsData/GeometryDB")));
            Set(generator, "m_sectionCompletePrefab", Resources.Load("Markers/Marker_End"));
        }
        Engine.Load(roots.ToArray());
    }
}
