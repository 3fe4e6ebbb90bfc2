using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class GjPlayer : MonoBehaviour
{
    public static event OnAberrationPowerup aberrationPowerupEvent = null;
    public static event OnScoreChange levelScoreChangeEvent = null;
    public static event OnScoreChange sectionCoinsChangeEvent = null;
    public static event OnScoreChange levelCoinsChangeEvent = null;
    public static event OnScoreChange aberrationBonusChangedEvent = null;

    public delegate void OnAberrationPowerup();
    public delegate void OnScoreChange(int newScore);

    public int Health
    {
        get
        {
            return m_health;
        }
        set
        {
            m_health = value;
            if (m_healthBar != null)
            {
                Vector3 healthLocalScale = m_healthBar.transform.localScale;
                healthLocalScale.x = (float)m_health / (float)DEFAULT_HEALTH;
                m_healthBar.transform.localScale = healthLocalScale;
            }
        }
    }

    // TUTORIAL

    public static void ResetSectionSeenTutorials()
    {
        for (int i = 0; i < tutorialsSeen.Length; ++i)
        {
            if (!tutorialsCompleted[i])
            {
                tutorialsSeen[i] = false;
            }
        }
    }

    public static void MarkCompletedSectionTutorialsAsCompleted()
    {
        for (int i = 0; i < tutorialsSeen.Length; ++i)
        {
            if (tutorialsSeen[i])
            {
                if (!tutorialsCompleted[i])
                {
                    GjAnalytics.OnTutorialCompleted((TutorialType)i);
                }
                tutorialsCompleted[i] = tutorialsSeen[i];
            }
        }
    }

    public static bool CanDuck
    {
        get
        {
            return (tutorialsSeen[(int)TutorialType.duck] || tutorialsCompleted[(int)TutorialType.duck]) && GjParallax.Instance.ShouldScroll;
        }
    }

    public static bool CanJump
    {
        get
        {
            return (tutorialsSeen[(int)TutorialType.jump] || tutorialsCompleted[(int)TutorialType.jump]) && GjParallax.Instance.ShouldScroll;
        }
    }

    public static bool CanProgressToNexSection
    {
        get
        {
            if (GjGameProgressManager.CurrentLevel.IsCurrentSectionFTUESection)
            {
                bool hasTutorial = false;
                for (int i = 0; i < tutorialsSeen.Length; ++i)
                {
                    if (tutorialsSeen[i] && tutorialsCompleted[i])
                    {
                        hasTutorial = true;
                        break;
                    }
                }
                return mCanProgressToNextSection && hasTutorial;
            }

            return mCanProgressToNextSection;
        }

        set
        {
            mCanProgressToNextSection = value;
        }
    }

    public static void ResetProgress()
    {
        m_levelScore = 0;
        m_highScore = 0;
        m_sectionBonus = 0;
        m_levelCoins = 0;
        m_sectionCoins = 0;
        m_aberrationBonus = 0;
        int tutorialCount = (int)TutorialType.maxTypes;
        tutorialsSeen = new bool[tutorialCount];
        tutorialsCompleted = new bool[tutorialCount];
        tutorialShowing = new bool[tutorialCount];
        for (int i = 0; i < tutorialCount; i++)
        {
            tutorialsSeen[i] = false;
            tutorialShowing[i] = false;
            tutorialsCompleted[i] = false;
        }
    }

    public static int levelScore
    {
        set
        {
            m_levelScore = value;
            if (m_highScore < value)
            {
                m_highScore = value;
                GjAnalytics.OnHighScore();
            }

            if (levelScoreChangeEvent != null)
                levelScoreChangeEvent(m_levelScore);
        }

        get { return m_levelScore; }
    }

    public static int highScore
    {
        set { m_highScore = value; }

        get { return m_highScore; }
    }

    public static int levelCoins
    {
        set
        {
            m_levelCoins = value;
            if (levelCoinsChangeEvent != null)
                levelCoinsChangeEvent(m_levelCoins);
        }

        get { return m_levelCoins; }
    }

    public static int sectionCoins
    {
        set
        {
            m_sectionCoins = value;
            if (sectionCoinsChangeEvent != null)
                sectionCoinsChangeEvent(m_sectionCoins);
        }

        get { return m_sectionCoins; }
    }

    public static int aberrationBonus
    {
        set
        {
            m_aberrationBonus = value;
            if (aberrationBonusChangedEvent != null)
                aberrationBonusChangedEvent(m_aberrationBonus);

            if (m_aberrationBonus >= GjGameManager.aberrationPowerupPoints && aberrationPowerupEvent != null)
            {
                aberrationPowerupEvent();

                m_aberrationBonus = 0;
                m_aberrationAudioPitch = 0.5f;
            }
        }

        get { return m_aberrationBonus; }
    }

    public static int sectionBonus
    {
        set { m_sectionBonus = value; }

        get { return m_sectionBonus; }
    }

    private static int GetCoinsForCollectible()
    {
        return GjGameManager.Instance.powerUps.IsSet(PowerUpFlags.coin_doubler) ? 2 : 1;
    }

    public static int DEFAULT_HEALTH = 100;

    private const float m_stumbleTimeLimit = 1.0f;

    public GameObject m_collectableFXPrefab;

    private Animator m_animator;
    private static int m_levelScore = 0;
    private static int m_highScore = 0;

    private static int m_levelCoins = 0;
    private static int m_sectionCoins = 0;
    private static int m_sectionBonus = 0;
    private static int m_aberrationBonus = 0;

    private static float m_aberrationAudioPitch = 0.5f;
    private static float m_aberrationPitchIncrement = 0.05f;

    private static GjCameraDeathAnim m_cameraDeathAnim = null;

    private static bool mCanProgressToNextSection = true;

    public static bool[] tutorialsSeen = new bool[(int)TutorialType.maxTypes];
    public static bool[] tutorialsCompleted = new bool[(int)TutorialType.maxTypes];
    public static bool[] tutorialShowing = new bool[(int)TutorialType.maxTypes];


    public bool Dead
    {
        get
        {
            return m_health <= 0;
        }
    }

    private bool m_doneDeath = false;
    private Vector3 m_initialPos;
#region player death stumble handling
    [HideInInspector]
    public bool m_shouldPlayDeathAnim = false;
#endregion

    [HideInInspector]
    public AudioSource m_AudioSource;

    public bool m_isWhiteCharacter = true;
    public AudioClip painClip;
    public AudioClip collectClip;
    public AudioClip aberrationClip;
    public AudioClip powerUpClip;
    public AudioClip powerDownClip;

    public AudioClip growUpClip;
    public AudioClip shrinkDownClip;

    private Dictionary<string, List<string>> animTransitionsMap = new Dictionary<string, List<string>>();

    public GameObject m_healthBar;
    int m_health = DEFAULT_HEALTH;
    public static int m_timesDied = 0;

    private float m_stumbleTimer = 0f;
    private bool m_stumble = false;

    public ParticleSystem m_particleFx;
    public ParticleSystem m_particleFxJump;
    public ParticleSystem m_particleFxSlide;
    public ParticleSystem m_particleFxPowerup;

    private Transform m_scrollLayerObstacles;

    void Awake ()
    {
        m_animator = GetComponent<Animator>();
        m_AudioSource = GetComponent<AudioSource>();
        StoreInitialPosition (transform.position);
        m_particleFxPowerup.Stop ();
        m_timesDied = 0;

        levelScore = 0;
        aberrationBonus = 0;

        if (m_cameraDeathAnim == null)
        {
            m_cameraDeathAnim = FindObjectOfType<GjCameraDeathAnim>();
        }

        StartCoroutine("CoinSoundQueue");
    }

    public void OnRunStart()
    {
        m_particleFx.Play(withChildren: true);
    }

    public void OnRunStop()
    {
        m_particleFx.Stop(withChildren: true);
    }

    public void StoreInitialPosition (Vector3 pos)
    {
        m_initialPos = pos;
    }

    public void Reset ()
    {
        m_doneDeath = false;
        transform.position = m_initialPos;
        m_shouldPlayDeathAnim = false;
        Health = DEFAULT_HEALTH;
        m_particleFxPowerup.Stop ();
        m_cameraDeathAnim.Reset();
    }

    void Update() 
    {
        // DEBUG RAPID PLAYER DEATH
        if(Input.GetKeyDown(KeyCode.K))
        {
            KillPlayer();
        }
        else
        {
                    if(m_stumble)
                    {
                        m_stumbleTimer += Time.deltaTime;
                        if(m_stumbleTimer > m_stumbleTimeLimit)
                        {                            
                            m_stumble = false;
                            
                            if(m_doneDeath)
                            {
                                GjParallax.Instance.ScrollerScript.RestoreOriginalSpeed();
                            }
                            m_stumbleTimer = 0;
                        }
                    }
        }
    }    
    
    public void PlayAnim(string anim)
    {
        AnimatorClipInfo[] m_CurrentClipInfo = m_animator.GetCurrentAnimatorClipInfo(0);
        m_animator.SetTrigger(anim);     
    }

    public void SetHasLives(bool val)
    {
        m_animator.SetBool("HasLives", val);
    }

    public void LeaveTrace()
    {
    }
    
    void OnTriggerEnter(Collider col) 
    {
        GjPlayer white = GjPlayerController.instance.playerWhite;
        GjPlayer black = GjPlayerController.instance.playerBlack;
        if(white.Dead || black.Dead)
        {
            return;
        }
#if !UNITY_FLASH && !UNITY_PURE_UNITY_TEST_SCENE
        if(col.name.Equals("PassCollider"))
        {
            GjSubObstacle sub = col.transform.parent.GetComponent<GjSubObstacle>();
            sub.DoPassOrFail(true);
            return;
        }
        GjObstacle parentObs = col.transform.parent.GetComponent<GjObstacle>();
        if (parentObs != null)
        {
            GjSubObstacle sub = col.GetComponent<GjSubObstacle>();
            if(sub != null && !sub.WasHit)
            {
                if (parentObs.m_isFake)
                {
                    sub.GetComponent<Renderer>().enabled = false;
                    sub.PlayPoof(true);
                    if(parentObs.GetComponent<AudioSource>() != null)
                    {
                        parentObs.GetComponent<AudioSource>().Stop();
                    }

                    m_aberrationAudioPitch += m_aberrationPitchIncrement;
                    m_AudioSource.pitch = m_aberrationAudioPitch;
                    m_AudioSource.PlayOneShot(aberrationClip);
                    if (!GjGameManager.Instance.powerUps.IsSet(PowerUpFlags.speed_bomb) && !GjGameManager.Instance.powerUps.IsSet(PowerUpFlags.save_me) && !GjGameManager.Instance.powerUps.IsSet(PowerUpFlags.super_size_invincible))
                    {
                        aberrationBonus++;
                    }
                }
                else if(GjGameManager.Instance.powerUps.IsSet(PowerUpFlags.speed_bomb))
                {
                    sub.GetComponent<Renderer>().enabled = false;
                    sub.PlayPoof(false);
                    
                    if(parentObs.GetComponent<AudioSource>() != null)
                    {
                        parentObs.GetComponent<AudioSource>().Stop();
                    }

                    m_aberrationAudioPitch += m_aberrationPitchIncrement;
                    m_AudioSource.pitch = m_aberrationAudioPitch;
                    m_AudioSource.PlayOneShot(aberrationClip);
                }
                else
                {
                    bool invincible = GjGameManager.Instance.powerUps.IsSet(PowerUpFlags.super_size_invincible);
            
                    if(invincible)
                    {
                        sub.GetComponent<Renderer>().enabled = false;
                        sub.PlayPoof(false);
                        
                        if(parentObs.GetComponent<AudioSource>() != null)
                        {
                            parentObs.GetComponent<AudioSource>().Stop();
                        }

                        m_aberrationAudioPitch += m_aberrationPitchIncrement;
                        m_AudioSource.pitch = m_aberrationAudioPitch;
                        m_AudioSource.PlayOneShot(aberrationClip);
                    }
                    else if (!GjGameManager.GodMode)
                    {
                        sub.DoPassOrFail(false);
                        KillPlayer ();
                    }
                }

                sub.WasHit = true;
                return;
            }
        }

        GjPowerUp powerUp = col.transform.parent.GetComponent<GjPowerUp>();
        if(powerUp != null && !powerUp.wasHit)
        {
            powerUp.wasHit = true;
            GjGameManager.Instance.powerUps.Set(powerUp.powerUpFlags);
            powerUp.OnCollect();
            GjPlayerController.instance.OnPowerUpCollect(powerUp.powerUpFlags);

            
        }
        
        GjSubCollectable collectableSub = col.GetComponent<GjSubCollectable>();
        if(collectableSub != null)
        {            
            collectableSub.OnCollect();

            if (m_coinSoundQueued < 1)
            {
                m_coinSoundQueued += 1;
            }

            GjPlayer.levelCoins += GetCoinsForCollectible();
        }

        TutorialSpawner tutorial = col.GetComponent<TutorialSpawner> ();
        if (tutorial != null && m_isWhiteCharacter && GjGameProgressManager.CurrentLevel.IsCurrentSectionFTUESection && !tutorialsCompleted[(int)tutorial.type])
        {
            if (!tutorial.shouldPause)
            {
                tutorialsSeen[(int)tutorial.type] = true;
            }
            else
            {
                GjDebug.Log("SETTING TimeScale to 0.0f @ GjPlayer.OnTriggerEnter");
                GjTime.timeScale = 0.0f;
                tutorial.SetTutorialEnable(true, true, true);
            }
        }
#endif
    }

    private void KillPlayer()
    {
        Health = 0;
        
        m_shouldPlayDeathAnim = true;

        m_AudioSource.pitch = 1.0f;
        m_AudioSource.PlayOneShot(painClip);
        DoDeath();
        m_particleFx.Stop();

        m_cameraDeathAnim.Play();
    }

    private void DoStumble()
    {
        GjParallax.Instance.ScrollerScript.SetNewSpeed(Vector2.zero, GjParallaxScroller.SpeedInterpCurve.StumbleCurve, time: 2.0f);
        m_stumble = true;
        m_stumbleTimer = 0f;
    }
    
    public void DoDeath()
    {
        if(m_doneDeath)
        {
            return;
        }

        m_timesDied += 1;

        m_sectionBonus = 0;
        sectionCoins = 0;

        m_doneDeath = true;
    }

    int m_coinSoundQueued = 0;
    IEnumerator CoinSoundQueue()
    {
        while(true)
        {
            if (m_coinSoundQueued > 0)
            {
                m_coinSoundQueued -= 1;
                m_AudioSource.pitch = 1.0f;
                m_AudioSource.PlayOneShot(collectClip, volumeScale: 0.35f);
                yield return new WaitForFixedUpdate();
            }
            yield return null;
        
        }
    }
}
