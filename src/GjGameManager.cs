/*
 * Singleton that runs a play session. Awake sets up gesture input and a level loader, and Start
 * applies any head start and loads the current section. With no intro prefab,
 * OnPrefabAnimationFinished runs after one second and builds the state machine. It moves Start to
 * Run, Run to DeadSaveMe or GameOver on death, DeadSaveMe back to Run or to GameOver, and GameOver
 * to Start once the player lives. Each completed section loads the next, then applies flipping and
 * boss changes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GjGameManager : MonoBehaviour, IStateHandler
{
  public enum GjGameState
  {
    eStateStart,
    eStateRun,
    eStateDeadSaveMe,
    eStateGameOver,
    eStateUndefined
  }

  private static GjGameManager m_instance = null;

  public delegate void OnGameMgrCreated();
  public static event OnGameMgrCreated onGameMgrCreatedEvent;

  public static bool InfiniteRetries = false;
  public static bool GodMode = false;
  public static GjObstacleManager obstacleMngr = null;

  private GjLevelLoader m_levelLoader;
  public static bool IsLevelLoading = false;

  public bool isTestScene = true;

  public Camera mainCamera;
  public Camera bgCamera;
  public Camera fgCamera;

  public GjPlayerController playerCntrl;
  public int maxSaveMesPerSession = 3;
  public bool loadFromSavePoint = false;

  public int[] saveMeCostPerSession = { 10, 30, 100 };
  /// <summary>
  /// Cost of the next paid save-me, indexed by pills save-mes already used and held at the last
  /// entry past the end. With {10, 30, 100}, counts 0, 1 and 2 give 10, 30 and 100, and any higher
  /// count gives 100 again.
  /// </summary>
  public int saveMeCost
  {
    get
    {
      if (GjPlayerController.instance.pillsSaveMesUsed < saveMeCostPerSession.Length)
      {
        return saveMeCostPerSession[GjPlayerController.instance.pillsSaveMesUsed];
      }
      else
      {
        // Last cost until infinite
        return saveMeCostPerSession[saveMeCostPerSession.Length - 1];
      }
    }
  }

  public System.Action OnSaveMe;
  public System.Action OnDeath;

  public float gameTimeScale = 1.0f;

  private GameObject gestureInput;

  static public int aberrationPowerupPoints = 25;

  private GjStateMachine stateMachine;
  private GameObject m_introPrefab;

  #region SectionSpeedChange
  public float currentTimeScale { get; set; }
  public float nextTimeScale { get; set; }
  public float sectionLength { get; set; }

  /// <summary>
  /// Boss state of the last loaded section; CheckBossLevel compares against it so it fades only on
  /// a change.
  /// </summary>
  private bool m_currentSectionIsBoss = false;
  #endregion

  private GjParallaxLayer m_obstaclesLayer;

  private bool m_firstStart = true;
  public PowerUps powerUps = new PowerUps();
  bool quitClicked = false;

  public delegate void BossFunction(bool isBossON);
  public static event BossFunction onBoss;

  private bool m_currentFlip = false;
  private Quaternion flipQuat = Quaternion.Euler(new Vector3(180.0f, 0.0f, 0.0f));

  public System.Action onFlip;

  private FabiovChain flipWorldRandomGenerator = new FabiovChain(10);

  void Awake()
  {
      if (m_instance != null && m_instance != this)
      {
          DestroyImmediate(this);
          return;
      }

      m_instance = this;

      obstacleMngr = GjObstacleManager.Instance;

      // Any existing GestureInput object is removed before a fresh one is created from Resources.
      // With makePersistent off, the new copy belongs to this manager, which destroys it in
      // OnDestroy.
      gestureInput = GameObject.Find("GestureInput");
      if (gestureInput != null)
      {
          DestroyImmediate(gestureInput);
      }

      var gestureInputRes = Resources.Load("GestureInput") as GameObject;
      gestureInput = Instantiate(gestureInputRes);
      gestureInput.GetComponent<FingerGestures>().makePersistent = false;

      // Static event subscription; OnDestroy removes it, otherwise later section completions would
      // still call into a destroyed manager.
      MarkerHitDetector.OnSectionComplete += this.OnLevelSectionComplete;

      animBGManager = GetComponent<AnimBGManager>();

      if (!isTestScene)
      {
          m_levelLoader = new GjLevelLoader(GetComponent<GjLevelGenerator>());
      }

      if(onGameMgrCreatedEvent != null)
      {
          onGameMgrCreatedEvent();
      }

      if(!isTestScene)
      {
        GjAnalytics.OnRunStart();
      }
  }

  public static GjGameManager Instance
  {
    get {
      return m_instance;
    }
  }

  /// <summary>
  /// Reports eStateUndefined until OnPrefabAnimationFinished creates the state machine.
  /// </summary>
  public GjGameState CurrentGameState
  {
    get
    {
      if (stateMachine != null)
      {
        return (GjGameState)stateMachine.State;
      }
      return GjGameState.eStateUndefined;
    }
  }

  public void Start()
  {
      if (m_levelLoader != null && !isTestScene)
      {
          CheckHeadStart();

          m_levelLoader.LoadCurrentSection(OnStartLevelLoaded);
          GjParallax.Instance.ShouldScroll = false;
      }
  }

  void CheckHeadStart()
  {
      if (GjGameProgressManager.saveGame.headStart)
      {
          // Advances from section 1 up to the head-start section. With a head start of 4 the loop
          // runs three times, leaving section 4 current, and the level score becomes 4.
          for (int i = 1; i < GjGameProgressManager.GetHeadStartSection(); ++i)
          {
              GjGameProgressManager.CurrentLevel.AdvanceSection(true);
          }
          GjPlayer.levelScore = GjGameProgressManager.GetHeadStartSection();

          GjLevelData cs = GjGameProgressManager.CurrentLevel.GetCurrentSection();
          cs.tilesFile = "Levels/Level1_Environment_tiles.xml";
          cs.sectionSpawnOffset = 1500.0f;

          // Clearing the saved flag makes the head start apply to one run only.
          GjGameProgressManager.SetAndSaveHeadStart(false);
      }
  }

  void OnDestroy()
  {
      MarkerHitDetector.OnSectionComplete -= this.OnLevelSectionComplete;

      if (m_levelLoader != null && !isTestScene)
      {
          m_levelLoader.OnDestroy();
      }

      if (gestureInput != null)
      {
          DestroyImmediate(gestureInput);
          gestureInput = null;
      }

      if (m_instance == this)
      {
          m_instance = null;
      }
  }

  void Update()
  {
      UpdateGlobalInput();

      if (stateMachine != null)
      {
          stateMachine.Update();
      }

  }

  /// <summary>
  /// Returns true when an intro prefab was spawned, which tells OnStartLevelLoaded to skip its own
  /// delayed start.
  /// </summary>
  bool SpawnIntroPrefab()
  {
      m_firstStart = false;

      var introPrefabName = GjGameProgressManager.CurrentLevel.GetCurrentSection().introPrefabName;
      // An empty intro name means the section has no intro. Otherwise the previous intro instance
      // is replaced, and the new one is parented under the foreground scroll layer with its
      // Animation played.
      if (introPrefabName != string.Empty)
      {
          if (m_introPrefab != null && !m_firstStart)
          {
              DestroyImmediate(m_introPrefab);
          }
          var backgroundPrefab = Resources.Load<GameObject>(
              "Background Prefabs/" + introPrefabName);

          var bgRoot = GameObject.Find("ScrollLayer: Foreground");
          m_introPrefab = Instantiate(backgroundPrefab);
          m_introPrefab.transform.parent = bgRoot.transform;

          m_introPrefab.GetComponent<Animation>().Play();

          return true;
      }

      return false;
  }

  private void OnLevelSectionComplete()
  {
      GjDebug.Log("Section COMPLETED !!!");

      // Per-section counters reset before the test-scene return, so they reset in test scenes too.
      GjPlayer.sectionCoins = 0;
      GjPlayer.m_timesDied = 0;

      if (isTestScene)
      {
          return;
      }

      GjPlayer.MarkCompletedSectionTutorialsAsCompleted();

      if(GjPlayer.CanProgressToNexSection)
      {
        GjPlayer.levelScore += 1;
      }

      // A null result means the level has no further section. The game moves to the next level, or
      // back to the main menu when no level is left.
      if (GjGameProgressManager.CurrentLevel.AdvanceSection(false) == null)
      {
          GjGameProgressManager.AdvanceLevel();
          if (GjGameProgressManager.CurrentLevel != null)
          {
              m_levelLoader.LoadCurrentSection(OnSectionLoaded);
          }
          else
          {
              Application.LoadLevel("MainMenu");
          }
      }
      else
      {
          m_levelLoader.LoadCurrentSection(OnSectionLoaded);
      }

      GjGameProgressManager.SaveProgress();
  }

  private void OnStartLevelLoaded()
  {
      // Starting past section 1, as after a head start, begins with the speed bomb power-up and
      // double scroll speed.
      if (GjGameProgressManager.CurrentLevel.CurrentSectionNumber != 1)
      {
          powerUps.Set(PowerUpFlags.speed_bomb);
          GjParallax.Instance.ScrollerScript.MultiplyScrollSpeed(2.0f);
      }

      if (!SpawnIntroPrefab())
      {
          StartCoroutine(WaitAndStart(1.0f, OnPrefabAnimationFinished));
      }
  }

  private IEnumerator WaitAndStart(float duration, System.Action onWaitComplete = null)
  {
      yield return new WaitForSeconds(duration);
      if (onWaitComplete != null)
      {
          onWaitComplete();
      }
  }

  /// <summary>
  /// Resumes scrolling and replaces any existing state machine with a fresh one in eStateStart, so
  /// a second call restarts the state flow.
  /// </summary>
  public void OnPrefabAnimationFinished()
  {
      GjParallax.Instance.ShouldScroll = true;

      stateMachine = new GjStateMachine();
      stateMachine.SetStateHandler(this);
      stateMachine.SetInitialState((int)GjGameState.eStateStart);

      GjPlayerController.instance.OnBreakOutOfCastle();
  }

  private void OnSectionLoaded()
  {
      SpawnIntroPrefab();
      ComputeLevelFlipping();
      CheckBossLevel();
  }

  private void CheckBossLevel()
  {
      GjLevelData currentSectionData = GjGameProgressManager.CurrentLevel.GetCurrentSection();
      // Fades only when boss status differs from the last section. The callback reports the new
      // status to onBoss listeners after the fade, while the stored status updates at once.
      if (m_currentSectionIsBoss != currentSectionData.bossSection)
      {
          GjDarthFader.instance.PlayFadeTween(() =>
          {
            if(onBoss != null)
            {
              onBoss(currentSectionData.bossSection);
            }
          });
      }

      m_currentSectionIsBoss = currentSectionData.bossSection;
  }

  private void ComputeLevelFlipping()
  {
      var currentSection = GjGameProgressManager.CurrentLevel.GetCurrentSection();
      // A section marked flipped always flips. Otherwise the chain's next state decides: state B
      // flips, and any other state restores the normal view.
      if(currentSection.flipped)
      {
          FlipWorld(true);
      }
      else
      {
          FlipWorld(flipWorldRandomGenerator.GetNextState() == FabiovChain.FabiovChainState.B);
      }
  }

  private void UpdateGlobalInput()
  {
      if (Input.GetKeyDown(KeyCode.C))
      {
          var fantasyCam = (FantasyCamera)FindObjectOfType(typeof(FantasyCamera));
          if (fantasyCam)
          {
              fantasyCam.IsEnabled = !fantasyCam.IsEnabled;
          }          
      }            
  }

  #region IStateHandler implementation
  public void HandleState(StateParameter sParam)
  {
      GjGameState currentState = (GjGameState)sParam.currentState;
      switch (currentState)
      {
          case GjGameState.eStateStart:
              HandleStart(sParam);
              break;
          case GjGameState.eStateRun:
              HandleRun(sParam);
              break;
          case GjGameState.eStateDeadSaveMe:
              HandleSaveMe(sParam);
              break;
          case GjGameState.eStateGameOver:
              HandleGameOver(sParam);
              break;
      }
  }

  void HandleStart(StateParameter sParam)
  {
      if (sParam.Entered)
      {
          // Entering Start immediately requests Run and clears both save-me counters, so each new
          // run restores the cheapest save-me cost.
          sParam.SetNextState((int)GjGameState.eStateRun);
          playerCntrl.saveMesUsed = 0;
          playerCntrl.pillsSaveMesUsed = 0;
      }
      else if (sParam.Updated)
      {
      }
      else if (sParam.Exited)
      {
      }
  }

  void HandleRun(StateParameter sParam)
  {
      if (sParam.Entered)
      {
          // Values below 0.1 are treated as unset, since the property starts at zero; the current
          // gameTimeScale is used instead.
          if (currentTimeScale < 0.1f)
          {
              currentTimeScale = gameTimeScale;
          }

          GjPlayerController.instance.OnRunStart();
      }
      else if (sParam.Updated)
      {
          HandleKeys();
        
          UpdateTimeScale();

          if (playerCntrl.IsPlayerDead())
          {
              GjLevelData cs = GjGameProgressManager.CurrentLevel.GetCurrentSection();
              int levelID = cs.levelID;
              int sectionID = cs.sectionID;
              // The reported count includes the save-me this death would use, so the first death
              // reports 1.
              int savesUsed = playerCntrl.saveMesUsed + 1;
              GjAnalytics.OnDeath(levelID, sectionID, savesUsed);

              GjPlayerController.instance.OnRunStop();

              if(OnDeath != null)
              {
                OnDeath();
              }
              // With the default limit of 3, a death offers a save-me while 0, 1 or 2 have been
              // used. After the third, death leads to game over unless InfiniteRetries is set.
              if (playerCntrl.saveMesUsed < maxSaveMesPerSession || InfiniteRetries)
              {
                  sParam.SetNextState((int)GjGameState.eStateDeadSaveMe);
              }
              else
              {
                  sParam.SetNextState((int)GjGameState.eStateGameOver);
              }
          }
      }
      else if (sParam.Exited)
      {
      }
  }

  private void UpdateTimeScale()
  {
      if (isPaused)
      {
          return;
      }

      if(m_obstaclesLayer == null)
      {
          m_obstaclesLayer = GjParallax.Instance.ObstaclesRoot.GetComponent<GjParallaxLayer>();
      }

      // Section progress sets the speed. With current 1, next 1.5 and 50 of 200 meters scrolled,
      // percent is 0.25 and gameTimeScale is 1.125. Mathf.Lerp clamps percent to 0..1.
      float percent = m_obstaclesLayer.SectionScrolledMeters / sectionLength;
      gameTimeScale = Mathf.Lerp(currentTimeScale, nextTimeScale, percent);

      // The time-slow power-up overrides the applied scale, while gameTimeScale keeps tracking
      // section progress underneath.
      GjTime.timeScale = powerUps.IsSet(PowerUpFlags.time_slow) ? powerUps.slowTimeScale : gameTimeScale;
  }

  void HandleSaveMe(StateParameter sParam)
  {
      if (sParam.Entered)
      {
          // Scrolling eases to a stop over one second, and the popup appears after 1.75 seconds.
          // Invoke calls by name, so ShowSaveMe must keep its name.
          GjParallax.Instance.ScrollerScript.SetNewSpeed(Vector2.zero, GjParallaxScroller.SpeedInterpCurve.DeathCurve, 1.0f);

          Debug.Log("INVOKING SAVE ME");
          Invoke("ShowSaveMe", 1.75f);
      }
      else if (sParam.Updated)
      {
          // A restart is taken when the player controller allows it; a quit click is consumed once
          // and leads to game over.
          if (playerCntrl.CanRestart)
          {
              sParam.SetNextState((int)GjGameState.eStateRun);
          }
          if (quitClicked)
          {
              quitClicked = false;
              sParam.SetNextState((int)GjGameState.eStateGameOver);
          }
      }
      else if (sParam.Exited)
      {

      }
  }

  void HandleGameOver(StateParameter sParam)
  {
      if (sParam.Entered)
      {
          // From the in-game screen, scrolling stops over two seconds before results show. From
          // any other UI state, such as the save-me popup after a quit, results show at once.
          if (UIManager.Instance.GetState() == GjGuiStateType.ingame)
          {
              GjParallax.Instance.ScrollerScript.SetNewSpeed(Vector2.zero, GjParallaxScroller.SpeedInterpCurve.DeathCurve, 2.0f);
              Invoke("ShowResults", 1.75f);
          }
          else
          {
              ShowResults();
          }
      }
      else if (sParam.Updated)
      {
          // A retry resets the players: the run starts again.
          if (!playerCntrl.IsPlayerDead())
          {
              sParam.SetNextState((int)GjGameState.eStateStart);
          }

      }
      else if (sParam.Exited)
      {

      }
  }

  void ShowSaveMe()
  {
      UIManager.Instance.SetState(GjGuiStateType.save_me_popup);
  }

  void ShowResults()
  {
      int lvlScore = GjPlayer.levelScore;
      int hScore = GjPlayer.highScore;
      GjAnalytics.OnResults(lvlScore, hScore);

      UIManager.Instance.SetState(GjGuiStateType.deathResults_menu);
      GjScreenInFader.canShowFade = true;
  }

  public void OnQuitClicked()
  {
      // Flag read and cleared by HandleSaveMe while in the save-me state; a click at another time
      // stays pending until then.
      quitClicked = true;
  }

  /// <summary>
  /// Revives the player with a speed bomb and doubled scroll speed. Each counted save-me raises
  /// saveMesUsed, which limits retries. Only those with ads false raise pillsSaveMesUsed, which
  /// sets saveMeCost, so after one such save-me the next costs 30 with the default table.
  /// </summary>
  public void OnSaveMeClicked(bool incrementUsedSavemes = true, bool ads = true)
  {
      playerCntrl.Reset();
      powerUps.Set(PowerUpFlags.speed_bomb);

      if (incrementUsedSavemes)
      {
          playerCntrl.saveMesUsed++;
          if(!ads)
          {
              playerCntrl.pillsSaveMesUsed++;
          }
      }

      GjPlayer.ResetSectionSeenTutorials();
      GjLivesCounter.shouldUpdate = true;
      GjParallax.Instance.ScrollerScript.DoubleSpeedForSaveMe();

      if (OnSaveMe != null)
      {
          OnSaveMe();
      }

      if (incrementUsedSavemes)
      {
          GjAnalytics.OnSaveMe(ads);
      }
  }

  /// <summary>
  /// Returns the world to its run-start condition for a retry. Player, flip chain, scroll speed,
  /// layers, obstacles, collectables, texts and power-ups are all reset.
  /// </summary>
  public void DoReset()
  {
      playerCntrl.Reset();
      flipWorldRandomGenerator.ResetState();

      GjParallax.Instance.ScrollerScript.RestoreOriginalSpeed();

      GjParallax.Instance.ResetLayerPositions();
      GjObstacleManager.Instance.ResetObstacles();
      GjCollectablesManager.Instance.ResetCollectables();
      TextManager.Instance.ResetTexts();
      powerUps.Clear();
  }
  #endregion

  private void HandleKeys()
  {
      if (Input.GetKeyDown(KeyCode.F))
      {
          powerUps.Set(PowerUpFlags.flip_world);
          FlipWorld(true);
      }
      if (Input.GetKeyDown(KeyCode.Space))
      {
          OnSaveMeClicked();
      }
      if (Input.GetKeyDown(KeyCode.S))
      {
          powerUps.Set(PowerUpFlags.time_slow);
          GjTime.timeScale = powerUps.slowTimeScale;
      }
      if (Input.GetKeyDown(KeyCode.M))
      {
          powerUps.Set(PowerUpFlags.coin_magnet);
      }
      if (Input.GetKeyDown(KeyCode.D))
      {
          powerUps.Set(PowerUpFlags.coin_doubler);
      }
      if (Input.GetKeyDown(KeyCode.I))
      {
          GjPlayer.aberrationBonus = 26;
      }
  }

  public bool isPaused { get; set; }
  public bool currentFlip { get { return m_currentFlip; } }

  public void FlipWorld(bool flip)
  {
      // Changing orientation hides the camera turn behind a fade, with ActuallyFlip running when
      // the fade ends; an unchanged orientation is reapplied at once. m_currentFlip updates
      // immediately, so currentFlip reports the target before the view turns.
      if(m_currentFlip != flip)
      {
          GjDarthFader.instance.PlayFadeTween(() =>
          {
              ActuallyFlip(flip);
          });
      }
      else
      {
          ActuallyFlip(flip);
      }
      m_currentFlip = flip;
  }

  private void ActuallyFlip(bool flip)
  {
      Quaternion q = flip ? flipQuat : Quaternion.identity;
      mainCamera.transform.rotation = q;
      bgCamera.transform.rotation = q;
      fgCamera.transform.rotation = q;

      Transform secondaryParallaxTranform = GjParallax.Instance.SecondaryMasterBackgroundRoot;
      Vector3 newPosition = secondaryParallaxTranform.localPosition;
      newPosition.z = flip ? 3.5f : 2.5f;
      secondaryParallaxTranform.localPosition = newPosition;
      
      GjAmbientAudioManager.instance.OnFlip(flip);
  }

  public AnimBGManager animBGManager { get; set; }
}
