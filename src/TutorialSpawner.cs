/*
 * Runs a one-shot tutorial popup of a given type that holds play until the player answers it.
 * SetTutorialEnable shows or hides the popup art and the real or fantasy arrows and characters
 * chosen by the object flags. It also toggles the players and the game's paused flag, records the
 * state in GjPlayer's per-type array, and notifies the in-game screen and camera animator. Closing
 * comes from a matching jump or duck button, the up or down arrow key, a child countdown
 * finishing, or any finger event for the aberration type. Every close goes through CloseTutorial,
 * which ignores requests until the popup has been open half a second.
 */
using UnityEngine;

public class TutorialSpawner : MonoBehaviour 
{
    /// <summary>
    /// Seconds of unscaled time the popup must be showing before CloseTutorial accepts a close, so
    /// input arriving right after it appears is ignored.
    /// </summary>
    private const float m_timeDurationBeforeClick = 0.5f;
    [SerializeField] private GameObject m_tutorial;
    [SerializeField] private GameObject m_tutChars;
    [SerializeField] private TutorialType m_type;    
    [SerializeField] private ObjectFlags m_objFlags;

    [SerializeField] private GameObject m_realArrow;

    [SerializeField] private GameObject m_fantasyArrow;
    
    [SerializeField] private GameObject m_realChars;
    [SerializeField] private GameObject m_fantasyChars;

    [SerializeField] private bool m_shouldPause = true;

    /// <summary>
    /// m_hasShown makes the popup one-shot, because later enable calls return early; m_enabled
    /// tracks whether it is up right now.
    /// </summary>
    private bool m_hasShown = false;
    private bool m_enabled = false;

    private float m_clickTimer = 0.0f;

    public TutorialType type
    {
        get{return m_type;}
    }

    public bool shouldPause
    {
        get
        {
            return m_shouldPause;
        }
    }

    public bool hasShown
    {
        get{return m_hasShown;}
    }

    void Awake()
    {
        // Hiding at load still enables the players, clears isPaused and restores the time scale,
        // so GjGameManager and GjPlayerController must already exist by Awake; passing actual
        // false skips the camera animator.
        SetTutorialEnable(false, false, false);
        m_hasShown = false;
        m_clickTimer = 0.0f;
    }

    void OnEnable()
    {
        GestureEventsBroadcaster.Instance.OnFingerEvent += OnFingerEvent;
    }

    void OnDisable()
    {
        GestureEventsBroadcaster.Instance.OnFingerEvent -= OnFingerEvent;
    }

    public void SetTutorialEnable(bool enable, bool actual = true, bool includeBtns = true)
    {
        GjDebug.Log("SetTutorialEnable(" + enable + ")");

        // A second show is refused, but hiding is always carried out.
        if(m_hasShown && enable)
            return;

        if(enable)
            m_hasShown = true;

        // Hiding restores the game's time scale; showing does not change it here.
        if(!enable)
            GjTime.timeScale = GjGameManager.Instance.gameTimeScale;

        m_enabled = enable;
        // Indexed by the enum value, so GjPlayer's arrays must cover every TutorialType.
        GjPlayer.tutorialShowing[(int)m_type] = enable;

        m_tutorial.SetActive(enable);
        m_tutChars.SetActive(enable);

        // The arrows are optional, but m_tutorial, m_tutChars and both character objects must be
        // assigned.
        if(m_realArrow != null)
            m_realArrow.SetActive(enable && m_objFlags.IsObjFlagEnabled(ObjectFlags.real));

        if(m_fantasyArrow != null)
            m_fantasyArrow.SetActive(enable && m_objFlags.IsObjFlagEnabled(ObjectFlags.fantasy));
        
        m_realChars.SetActive(enable && m_objFlags.IsObjFlagEnabled(ObjectFlags.real));
        m_fantasyChars.SetActive(enable && m_objFlags.IsObjFlagEnabled(ObjectFlags.fantasy));
        
        GjPlayerController.instance.SetPlayersEnabled(!enable);

        GjGameManager.Instance.isPaused = enable;


        if(GUIScreenIngame.instance != null)
            GUIScreenIngame.instance.OnTutorial(m_type, m_enabled);

        // With actual true, a GjTutorialCameraAnimator must exist in the scene.
        if(actual)
            GameObject.FindObjectOfType<GjTutorialCameraAnimator>().PlayTutorialCameraAnim(enable);

        if(enable)
        {
            // An optional countdown in the children closes the popup through the same
            // CloseTutorial path when it finishes.
            GjCountdowner cd = GetComponentInChildren<GjCountdowner>();

            if(cd != null)
            {
                cd.StartCountdown(OnAberrationTutorialCountdownFinish);
            }
        }
    }

    void OnFingerEvent(object sender, FingerEventArgs args)
    {
    
        GjDebug.Log("TutorialSpawner.OnFingerEvent!");

        // Finger input only counts in tap input mode and while the popup is showing.
        if(GestureEventsBroadcaster.Instance.inputMode != InputMode.Tap)
            return;

        if(!m_enabled)
            return;

        GameObject selection = args.fe.Selection;

        if(selection != null)
        {
            GjDebug.Log("BUTTON PRESSED = " + selection.name);
            
            InputAction inputAction = selection.GetComponent<InputAction>();
            
            if(inputAction != null)
            {
                if(inputAction.actionType == InputAction.ActionType.Jump)
                {
                    if(m_type == TutorialType.jump)
                    {
                        CloseTutorial();
                    }
                }
                else if(inputAction.actionType == InputAction.ActionType.Duck)
                {
                    if(m_type == TutorialType.duck)
                    {
                        CloseTutorial();
                    }
                }    
            }
        }
        // For the aberration tutorial, any finger event in tap mode tries to close it, whether
        // or not a button was hit.
        if(m_type == TutorialType.aberration)
        {
            OnAberrationTutorialCountdownFinish();
        }

      
    }

    void OnAberrationTutorialCountdownFinish()
    {
        CloseTutorial();
    }    

    // Update is called once per frame
    void Update()
    {
        if(m_enabled)
        {
            // Unscaled time keeps counting while the game is paused or slowed; the clamp caps the
            // value at 1.5 s once the threshold is passed.
            m_clickTimer += Time.unscaledDeltaTime;
            m_clickTimer = Mathf.Clamp(m_clickTimer, 0.0f, m_timeDurationBeforeClick+1.0f);

            if(Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.DownArrow))
            {
                CloseTutorial();
            }
        }
    }

    void CloseTutorial()
    {
        // Early closes are dropped, not queued; e.g. a key press 0.3 s after showing does nothing,
        // and the player must press again after 0.5 s.
        if(m_clickTimer < m_timeDurationBeforeClick)
        {
            return;
        }


        GjTime.timeScale = GjGameManager.Instance.gameTimeScale;
        
        SetTutorialEnable(false);

        // Marked as seen only on a real close, whereas hasShown is set when the popup first
        // appears.
        GjPlayer.tutorialsSeen[(int)m_type] = true;

        // The jump and duck tutorials play the taught move right after closing; other types simply
        // resume.
        switch(m_type)
        {
            case TutorialType.jump:
            {
                GjPlayerController.instance.PlayJumpAnim();
            }   
            break;

            case TutorialType.duck:
            {
                GjPlayerController.instance.PlayDuckAnim();
            }
            break;
        }
    }
}
