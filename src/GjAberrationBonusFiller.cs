/*
 * Animates a progress bar that shows the player's aberration bonus as a fraction of
 * GjGameManager.aberrationPowerupPoints. Bonus-change events set a clamped target in 'to', and
 * Update steps the bar toward it by m_fillSpeed each frame. The bar stays hidden until the
 * aberration tutorial has been seen or is showing. The powerup event both grants the
 * super_size_invincible powerup and plays a scale tween. The bar empties when a finished powerup
 * reports that flag. Subscriptions made in Start are removed in OnDestroy.
 */
using UnityEngine;
using GameJolt.APIFramework;

public class GjAberrationBonusFiller : MonoBehaviour
{
    [SerializeField]
    private float m_fillSpeed = 0.05f;

	[SerializeField]
	ParticleSystem m_fillBarFX;

    private TutorialType m_tutType = TutorialType.aberration;

    private bool m_seenAberrationTut;

    private UIProgressBar m_scrollBar;
	private TweenScale m_tweenScale;

    float to;
    void Awake()
    {
        m_scrollBar = GetComponent<UIProgressBar>();
		m_tweenScale = GetComponent<TweenScale>();
        m_scrollBar.value = 0;
        to = 0;
    }

    void OnEnable()
    {
        SyncFillBar();
        m_seenAberrationTut = GjPlayer.tutorialsSeen[(int)m_tutType];
        m_scrollBar.alpha = m_seenAberrationTut ? 1 : 0;
    }

    // Use this for initialization
    void Start()
    {
		GjPlayer.aberrationBonusChangedEvent += OnAberrationBonusChanged;
        GjPlayer.aberrationPowerupEvent     += OnAberrationPowerUp;

        GjGameManager.onGameMgrCreatedEvent += SyncFillBar;
		GjPlayer.aberrationPowerupEvent += OnAberrationFill;
		MarkerHitDetector.OnPowerupsDoneEvent += OnPowerupsDone;
    }

	void OnAberrationFill()
	{
		m_tweenScale.enabled = true;
		m_tweenScale.PlayForward ();
	}

	void OnPowerupsDone(PowerUpFlags flags)
	{
		if (PowerUps.IsSet(flags, PowerUpFlags.super_size_invincible))
		{
			m_tweenScale.enabled = false;
			m_tweenScale.ResetToBeginning ();
			m_scrollBar.value = 0.0f;
			to = 0.0f;
		}
	}

    void SyncFillBar()
    {
        // The float cast avoids integer division: a bonus of 3 out of 10 gives 0.3 rather than 0.
        // Unlike OnAberrationBonusChanged, this value is not clamped.
        float currentValue = (float)GjPlayer.aberrationBonus / GjGameManager.aberrationPowerupPoints;
        m_scrollBar.value = currentValue;
        to = currentValue;
    }

    void OnDestroy()
    {
        GjPlayer.aberrationBonusChangedEvent -= OnAberrationBonusChanged;
        GjPlayer.aberrationPowerupEvent -= OnAberrationPowerUp;

        GjGameManager.onGameMgrCreatedEvent -= SyncFillBar;
		GjPlayer.aberrationPowerupEvent -= OnAberrationFill;
		MarkerHitDetector.OnPowerupsDoneEvent -= OnPowerupsDone;
    }

    // Update is called once per frame
    void Update()
    {
        bool hasSeenTut = GjPlayer.tutorialsSeen[(int)m_tutType] || GjPlayer.tutorialShowing[(int)m_tutType];
        if (hasSeenTut != m_seenAberrationTut)
        {
            m_seenAberrationTut = hasSeenTut;
            m_scrollBar.alpha = m_seenAberrationTut ? 1 : 0;
        }

        // The bar only climbs gradually; a target below the current value is applied at once.
        // Example: value 0.2, target 0.3 and speed 0.05 give 0.25, then 0.3.
        if (m_scrollBar.value + m_fillSpeed < to)
        {
            m_scrollBar.value += m_fillSpeed;
        }
        else
        {
            m_scrollBar.value = to;
        }
    }

    void OnAberrationBonusChanged(int newAberrationBonus)
    {
        float newValue = (float)newAberrationBonus / GjGameManager.aberrationPowerupPoints;
        to = Mathf.Clamp01(newValue);
		// Particles play only for a positive bonus, so a reset to zero stays silent.
		if (newAberrationBonus > 0)
		{
			m_fillBarFX.Play (true);
		}
    }

    void OnAberrationPowerUp()
    {
        GjGameManager.Instance.powerUps.Set(PowerUpFlags.super_size_invincible);
        GjPlayerController.instance.OnPowerUpCollect(PowerUpFlags.super_size_invincible);
    }
}
