/*
 * Trigger on a section marker that reacts once, and only to the white player character. Markers
 * whose name lacks "Marker_End" store the parallax layer positions. End markers play a sound,
 * raise OnSectionComplete, undo speed and time power-up effects, and report the power-ups ended by
 * the marker.
 */
using UnityEngine;
using System;

public class MarkerHitDetector : MonoBehaviour
{
    public delegate void SectionCompleteFn();
	public delegate void PowerupsDoneFn(PowerUpFlags flags);

    /// <summary>
    /// when the current section is complete
    /// </summary>
    public static event SectionCompleteFn OnSectionComplete;

    public static event PowerupsDoneFn OnPowerupsDoneEvent;

    /// <summary>
    /// Set after the first qualifying hit, even when nothing was done for a dead player, so later
    /// entries are ignored.
    /// </summary>
    private bool m_wasHit = false;

    private AudioSource m_audioSource;

    private void Awake()
    {
        // End markers need an AudioSource here, since the end branch plays it.
        m_audioSource = GetComponent<AudioSource>();
    }

    private bool isEndMarker
    {
        get
        {
            return (name.Contains("Marker_End"));
        }
    }

    private void OnTriggerEnter(Collider col)
    {
        GjPlayer player = col.GetComponent<GjPlayer>();

        if(!m_wasHit && player != null && player.m_isWhiteCharacter)
        {
            if (!isEndMarker)
            {
                if (!player.Dead)
                {
                    GjParallax.Instance.StoreLayerPositions();
                }
            }
            else
            {
                m_audioSource.Play();
                if (OnSectionComplete != null)
                {
                    OnSectionComplete ();
                }

				GjGameManager gameManager = GjGameManager.Instance;

				// These checks read the power-up flags before OnMarketHit is called.
				if (gameManager.powerUps.IsSet(PowerUpFlags.speed_bomb))
				{
                    GjParallax.Instance.ScrollerScript.RestoreOriginalSpeed();
                }

                if (gameManager.powerUps.IsSet(PowerUpFlags.time_slow))
                {
                    GjTime.timeScale = GjGameManager.Instance.gameTimeScale;
                }

				// remove them from the parallax powerup first or the powerup will be freezne
				PowerUpFlags currentPowerUps = GjGameManager.Instance.powerUps.OnMarketHit();

				GjPlayerController.instance.OnPowerUpDone(currentPowerUps);

				if (OnPowerupsDoneEvent != null)
				{
					OnPowerupsDoneEvent( currentPowerUps );
				}
            }

            m_wasHit = true;
        }
    }
}
