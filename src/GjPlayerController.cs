/*
 * Drives the paired white and black player characters as one unit: it turns keyboard, tap, pinch
 * and swipe input into mirrored Jump and Duck animations, applies power-up start and end effects
 * to both, and runs the death-and-restart cycle. Each GjPlayer raises m_shouldPlayDeathAnim when
 * it dies; Update polls that flag, locks input with m_queuedPlayerDeath and decides through
 * m_queueRestart whether the Run animation resumes after a three-second delay. Gesture handlers
 * are attached in Start and detached in OnDisable, and Reset must run before play so both players
 * start alive with a restart queued.
 */
using UnityEngine;

public class GjPlayerController : MonoBehaviour 
{
    public static GjPlayerController instance = null;

    /// <summary>
    /// False while a restart is pending, which covers the delay after Reset as well as the delay
    /// after a death that still allows a retry.
    /// </summary>
    public bool CanRestart
    {
        get
        {
            return !m_queueRestart;
        }
    }
    public int saveMesUsed
    {
        get
        {
            return m_saveMesUsed;
        }
        set
        {
            m_saveMesUsed = value;
        }
    }
    public GjPlayer playerWhite;
    public GjPlayer playerBlack;

    /// <summary>
    /// Frame budget for the jump-death rise; DoJumpDeath uses only a third of it.
    /// </summary>
    private int m_deathAnimFallDurationInFrames = 20;
    private const float m_restartDuration = 3.0f;

    private Vector3 m_playerDeathPos = Vector3.zero;
    private Vector3 m_origPlayerWhiteScale = Vector3.one;
    private Vector3 m_origPlayerBlackScale = Vector3.one;

    private bool m_queuedPlayerDeath;
    private bool m_doJumpDeath;
    private int m_deathAnimFrameCounter;
    private bool m_queueRestart;

    private bool canJumpDuck = false;

    void Awake () 
    {
        // Only the first controller to wake becomes the shared instance; later ones leave it
        // unchanged.
        if(instance == null) {
            instance = this;
        }
    }       
    
    // Use this for initialization
    void Start () 
    {
        GestureEventsBroadcaster.Instance.OnFingerEvent += OnFingerEvent;
        GestureEventsBroadcaster.Instance.OnPinchGesture += OnInputPinch;
        GestureEventsBroadcaster.Instance.OnSwipeGesture += OnInputSwipe;


        // Leaves m_queueRestart set, so Update plays the first Run animation only after the
        // restart delay has elapsed.
        Reset ();

        m_origPlayerWhiteScale = playerWhite.transform.localScale;
        m_origPlayerBlackScale = playerBlack.transform.localScale;

        if (GjGameManager.Instance.isTestScene)
        {
            // Test scenes skip the castle break-out that otherwise enables tap input through
            // OnBreakOutOfCastle.
            canJumpDuck = true;
        }
    }

    void OnDisable()
    {
        // Pairs with the subscriptions in Start so gestures are not delivered to a disabled
        // controller.
        GestureEventsBroadcaster.Instance.OnFingerEvent -= OnFingerEvent;
        GestureEventsBroadcaster.Instance.OnPinchGesture-= OnInputPinch;
        GestureEventsBroadcaster.Instance.OnSwipeGesture -= OnInputSwipe;
    }

    public bool IsPlayerDead()
    {
        return playerBlack.Dead || playerWhite.Dead;
    }

    public void Reset () 
    {
        playerBlack.Reset ();
        playerWhite.Reset ();

        m_queuedPlayerDeath = false;
        // Queuing a restart here is what lets the players run again; m_restartTimer is not cleared
        // here and keeps whatever it had accumulated.
        m_queueRestart = true;
        m_deathAnimFrameCounter = 0;
        m_doJumpDeath = false;
        playerBlack.SetHasLives (true);
        playerWhite.SetHasLives (true);
    }

    private void DoJumpDeath()
    {       
        m_deathAnimFrameCounter += 1;

        // Integer division: with 20 frames this is 6, so frames 1 to 6 lerp y from the death
        // height up to 16 and frame 7 ends the effect.
        int halfDuration = (m_deathAnimFallDurationInFrames / 3);

        if(m_deathAnimFrameCounter <= halfDuration)
        {
            float height = Mathf.Lerp(m_playerDeathPos.y, 16.0f, ((float)m_deathAnimFrameCounter)/halfDuration);
            playerWhite.transform.position = new Vector3(m_playerDeathPos.x, height, m_playerDeathPos.z);
            // The black player mirrors the white one on the other side of the axis by negating the
            // height.
            playerBlack.transform.position = new Vector3(m_playerDeathPos.x, -height, m_playerDeathPos.z);
        }
        else
        {
            // Clearing the counter lets a later jump death start again from frame one, and the
            // restart is queued without checking remaining retries.
            m_doJumpDeath = false;
            m_deathAnimFrameCounter = 0;
            m_queueRestart = true;
        }
    }

    public void OnPowerUpCollect (PowerUpFlags flags)
    {
        // Each flag is tested on its own, so a combined flag value runs every matching effect.
        if (PowerUps.IsSet (flags, PowerUpFlags.coin_magnet))
        {
            playerWhite.m_particleFxPowerup.Play ();
            playerBlack.m_particleFxPowerup.Play ();
            AudioSource source = GetComponent<AudioSource> ();
            source.Play ();
            // Pitch is forced back to 1 because GjPlayer raises this same source's pitch for each
            // smashed obstacle.
            playerWhite.m_AudioSource.pitch = 1.0f;
            playerWhite.m_AudioSource.PlayOneShot (playerWhite.powerUpClip, 0.5f);
        }
        if (PowerUps.IsSet (flags, PowerUpFlags.super_size_invincible))
        {
            playerWhite.GetComponent<UITweener>().PlayForward();
            playerBlack.GetComponent<UITweener>().PlayForward();
            // Scroll speed stays doubled until OnPowerUpDone restores the original speed.
            GjParallax.Instance.ScrollerScript.DoubleSpeedForSaveMe();
            playerWhite.m_AudioSource.pitch = 1.0f;
            playerWhite.m_AudioSource.PlayOneShot (playerWhite.growUpClip, 0.5f);
        }
        if (PowerUps.IsSet (flags, PowerUpFlags.flip_world))
        {
            GjGameManager.Instance.FlipWorld (true);
        }
    }

    public void OnPowerUpDone(PowerUpFlags flags)
    {
        if (PowerUps.IsSet(flags, PowerUpFlags.coin_magnet))
        {
            playerWhite.m_particleFxPowerup.Stop();
            playerBlack.m_particleFxPowerup.Stop();
            AudioSource source = GetComponent<AudioSource>();
            source.Stop();
            playerWhite.m_AudioSource.pitch = 1.0f;
            playerWhite.m_AudioSource.PlayOneShot(playerWhite.powerDownClip, 0.5f);
        }
        if (PowerUps.IsSet (flags, PowerUpFlags.super_size_invincible))
        {
            playerWhite.GetComponent<UITweener>().PlayReverse();
            playerBlack.GetComponent<UITweener>().PlayReverse();
            GjParallax.Instance.ScrollerScript.RestoreOriginalSpeed();
            playerWhite.m_AudioSource.pitch = 1.0f;
            playerWhite.m_AudioSource.PlayOneShot (playerWhite.shrinkDownClip, 0.5f);
        }
    }

    private int m_saveMesUsed;
    private int m_pillsSaveMesUsed;
    public int pillsSaveMesUsed
    {
        get
        {
            return m_pillsSaveMesUsed;
        }
        set
        {
            m_pillsSaveMesUsed = value;
        }
    }
    float m_restartTimer = 0.0f;
	void Update () 
    {
        if(!m_queuedPlayerDeath)
        {
            HandleInput();
        }

#region Player Death
        // Either player dying triggers the shared death; both flags are cleared so this block runs
        // once per death.
        if(playerBlack.m_shouldPlayDeathAnim || playerWhite.m_shouldPlayDeathAnim)
        {
            playerBlack.m_shouldPlayDeathAnim = false;
            playerWhite.m_shouldPlayDeathAnim = false;

            // Blocks HandleInput and tap input until Reset clears it.
            m_queuedPlayerDeath = true;
            PlayAnimPair("Death");
            // A restart is queued only when retries are unlimited or save-mes remain; for example,
            // with a limit of 2 and 2 already used this is false, so Run does not resume here and
            // CanRestart reports true.
            m_queueRestart = GjGameManager.InfiniteRetries || saveMesUsed < GjGameManager.Instance.maxSaveMesPerSession;
            playerBlack.SetHasLives(false);
            playerWhite.SetHasLives(false);
        }
#endregion

        if(m_doJumpDeath)
        {
            DoJumpDeath();
        }

        if(m_queueRestart)
        {
            // The timer grows only while a restart is queued; Run plays once more than 3 seconds
            // have passed and no resume prompt is open, and the timer is zeroed for the next
            // cycle.
            m_restartTimer += Time.deltaTime;
            if(m_restartTimer > m_restartDuration && !GjResumePrompter.isPrompting)
            {
                m_restartTimer = 0f;
                Debug.Log("QUEUE RESTART = FALSE!");
                m_queueRestart = false;
                PlayAnimPair("Run");
            }
        }
	}

    public void SetPlayersEnabled(bool enable)
    {
        playerWhite.GetComponent<SpriteRenderer>().enabled = enable;
        playerBlack.GetComponent<SpriteRenderer>().enabled = enable;
    }

    public void PlayAnimPair(string animName)
    {
        playerBlack.PlayAnim(animName);
        playerWhite.PlayAnim(animName);
    }

    private void SetPositionPair(Vector2 pos)
    {
        playerBlack.transform.localPosition = pos;
        playerWhite.transform.localPosition = pos;
    }

    public void OnRunStart()
    {
        playerBlack.OnRunStart();
        playerWhite.OnRunStart();
    }

    public void OnRunStop()
    {
        playerBlack.OnRunStop();
        playerWhite.OnRunStop();
    }

    public void OnBreakOutOfCastle()
    {
        canJumpDuck = true;
    }

    void HandleInput()
    {
        HandleKeys ();
    }   

    void OnFingerEvent(object source, FingerEventArgs args)
    {    
        // consume events only if using finger input mode
        if(GestureEventsBroadcaster.Instance.inputMode != InputMode.Tap)
        {
            // Taps are handled only in Tap mode; pinch and swipe input arrive through their own
            // handlers.
            return;
        }

        if(m_queuedPlayerDeath) 
        {
            return;
        }

        // Tap input stays off until OnBreakOutOfCastle or a test scene sets canJumpDuck.
        if(!canJumpDuck)
        {
            return;
        }

        if(GjPlayer.tutorialShowing[(int)TutorialType.aberration])
        {
            return;
        }

        if (GjGameManager.Instance != null && GjGameManager.Instance.isPaused)
        {
            return;
        }

        FingerGestures.Finger f = args.fe;
        GameObject target = f.Selection;

        // The finger's selected object decides the action through its InputAction component;
        // objects without one are ignored.
        if(target != null && target.activeInHierarchy) {    
            InputAction inputAction = target.GetComponent<InputAction>();
            if(inputAction != null) {
                if(inputAction.actionType == InputAction.ActionType.Jump) { // jump                
                    PlayJumpAnim();
                }
                else if(inputAction.actionType == InputAction.ActionType.Duck) { // duck
                    PlayDuckAnim();
                }
            }
        }
    }

    void OnInputPinch(object sender, PinchGestureEventArgs args)
    {
        if (GestureEventsBroadcaster.Instance.inputMode != InputMode.Pinch)
        {
            return;
        }
        // Up maps to jump and Down to duck; other directions do nothing, and the remaining gating
        // happens inside PlayJumpAnim and PlayDuckAnim.
        if (args.dir == GestureDirection.Up)
        {
            PlayJumpAnim();
        }
        else if (args.dir == GestureDirection.Down)
        {
            PlayDuckAnim();
        }        
    }

    void OnInputSwipe (object sender, SwipeGestureEventArgs args)
    {
        // Both the one-sided and the double-sided swipe modes accept swipes.
        if (GestureEventsBroadcaster.Instance.inputMode != InputMode.Swipe && GestureEventsBroadcaster.Instance.inputMode != InputMode.SwipeDoubleSided)
        {
            return;
        }
        if (args.dir == GestureDirection.Up)
        {
            PlayJumpAnim();
        }
        else if (args.dir == GestureDirection.Down)
        {
            PlayDuckAnim();
        }
    }

    void HandleKeys()
    {
        // Up takes precedence if both arrows are pressed in the same frame.
        if (Input.GetKeyDown (KeyCode.UpArrow))
        {
            PlayJumpAnim ();
        }
        else if (Input.GetKeyDown (KeyCode.DownArrow))
        {
            PlayDuckAnim ();
        }
    }

    public void PlayDuckAnim()
    {
        bool isTestScene = GjGameManager.Instance != null && GjGameManager.Instance.isTestScene;
        // CanDuck requires the duck tutorial to be seen or completed and the scroller to be
        // moving; test scenes bypass this.
        if (!GjPlayer.CanDuck && !isTestScene)
        {
            return ;
        }
        // Ducking is refused while the jump tutorial is showing, and PlayJumpAnim mirrors this for
        // the duck tutorial, so a showing tutorial can only be answered with its own action.
        if (GjPlayer.tutorialShowing [(int)TutorialType.jump])
        {
            return ;
        }
        // Super-size blocks ducking, as it does jumping in PlayJumpAnim.
        if (GjGameManager.Instance.powerUps.IsSet (PowerUpFlags.super_size_invincible))
        {
            return ;
        }

        PlayAnimPair("Duck");
        // Stopping before Play restarts the slide effect from the beginning even if it is still
        // playing.
        playerWhite.m_particleFxSlide.Stop (withChildren: true);
        playerWhite.m_particleFxSlide.Play (withChildren: true);
        playerBlack.m_particleFxSlide.Stop (withChildren: true);
        playerBlack.m_particleFxSlide.Play (withChildren: true);
    }

    public void PlayJumpAnim()
    {
        bool isTestScene = GjGameManager.Instance != null && GjGameManager.Instance.isTestScene;
        if (!GjPlayer.CanJump && !isTestScene)
        {
            return;
        }
        if (GjPlayer.tutorialShowing [(int)TutorialType.duck])
        {
            return ;
        }
        if (GjGameManager.Instance.powerUps.IsSet (PowerUpFlags.super_size_invincible))
        {
            return ;
        }

        PlayAnimPair("Jump");
        playerWhite.m_particleFxJump.Stop (withChildren: true);
        playerWhite.m_particleFxJump.Play (withChildren: true);
        playerBlack.m_particleFxJump.Stop (withChildren: true);
        playerBlack.m_particleFxJump.Play (withChildren: true);
    }
}
