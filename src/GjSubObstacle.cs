/*
 * One piece of an obstacle. At start it finds optional child effects by name. It plays pass or
 * fail animations and particles, and on failure it flashes red until reset. When destroyed it
 * plays a poof and shuts off its electric effects. Effects missing from the hierarchy are skipped
 * through null checks, and ResetSubObs restores the start position, visibility and pre-pulse
 * colour.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// A sub obstacle. These are children that make up an obstacle.
/// </summary>
[System.Serializable]
public class GjSubObstacle : MonoBehaviour
{
	/// <summary>
	/// The amount of damage dealt when crashing into an obstacle.
	/// </summary>
	[SerializeField]
	public int m_damage;
	
	private bool m_wasHit;
	
	/// <summary>
	/// Captured in Start from the world position; ResetSubObs moves the piece back to it.
	/// </summary>
	Vector3 m_initialPos = Vector3.zero;

	private ParticleSystem m_failSFX;
	private ParticleSystem m_passSFX;
	private ParticleSystem[] m_electricFXs;
	
	private PoofSpawner m_poofSpawner;

	private bool m_pulsing;
	/// <summary>
	/// Colour at the moment the pulse began; reset restores it.
	/// </summary>
	private Color m_colourBeforePulse;

    /// <summary>
    /// This just checks if the obstacle hasn't been destroyed
    /// </summary>
    public bool WasHit
    {
        get { return m_wasHit;}
        set { m_wasHit = value;}
    }

    /// <summary>
    /// Resets the sub obstacle.
    /// </summary>
    public void ResetSubObs()
    {
        m_wasHit = false;
        GetComponent<Renderer>().enabled = true;
        // If reset runs before Start, m_initialPos is still zero and the piece moves to the world
        // origin.
        transform.position = m_initialPos;
        if (m_pulsing)
        {
            // StopCoroutine with a name only stops coroutines started by name, which is how
            // DoPassOrFail starts DoPulse.
            StopCoroutine("DoPulse");
            GetComponent<SpriteRenderer>().color = m_colourBeforePulse;
            m_pulsing = false;
        }
    }

    void OnDestroy()
    {
    }

    void Start()
    {
		// Searches direct children by exact name; each missing child leaves its field null.
		Transform t = transform.FindChild("FailSFX");
        if (t != null)
        {
		    m_failSFX = t.GetComponent<ParticleSystem>();
        }

        t = transform.FindChild("PassSFX");
        if (t != null)
        {
            m_passSFX = t.GetComponent<ParticleSystem>();
        }

        t = transform.FindChild("SFX_Poof");
        if (t != null)
        {
            m_poofSpawner = t.GetComponent<PoofSpawner>();
        }

		t = transform.FindChild("SFX_Electric");
		if (t != null)
		{
			// Collects the particle systems on SFX_Electric and all its descendants, so PlayPoof
			// can stop them together.
			m_electricFXs = t.GetComponentsInChildren<ParticleSystem>();
		}

        m_initialPos = transform.position;
    }

    public void PlayAnim(string substring)
	{
		Animator anim = GetComponent<Animator>();
		if(anim != null)
        {
			anim.SetTrigger(substring);
        }
	}
	
	/// <summary>
	/// Unity calls these when the renderer becomes visible or invisible to any camera.
	/// </summary>
	public void OnBecameVisible() 
	{
		Animation anim = GetComponent<Animation>();
		if(anim != null)
        {
			anim.Play();
        }
	}

	public void OnBecameInvisible() 
	{
		//stop playing the audio source
		AudioSource src = GetComponent<AudioSource>();
		if(src != null)
		{
			src.Stop();
		}
	}

    public void DoPassOrFail(bool pass)
    {
        //play animation here
        string anim = pass ? "Pass" : "Fail";
        PlayAnim(anim);

        //turn on respecitve particle item
        if (pass)
        {
            if (m_passSFX != null)
            {
                m_passSFX.Play();
            }
        }
        else
        {
            // Stopping first keeps only one pulse running when fails repeat.
            StopCoroutine("DoPulse");
            StartCoroutine("DoPulse");
            if (m_failSFX != null)
            {
                m_failSFX.Play();
            }
        }
    }

    public void PlayPoof(bool withEnergy)
    {
        if (m_poofSpawner != null)
        {
            m_poofSpawner.PlayPoof(withEnergy);
        }

		if (m_electricFXs != null)
		{
			for (int i = 0; i < m_electricFXs.Length; i++)
			{
				ParticleSystem fx = m_electricFXs[i];
				if (fx != null)
				{
					fx.Stop();
					// Deactivating each effect's object keeps it from showing again after the
					// poof.
					fx.gameObject.SetActive(false);
				}
			}
		}
    }

    private IEnumerator DoPulse()
    {
        // Without a SpriteRenderer the coroutine ends at once and m_pulsing stays false.
        SpriteRenderer sprite = GetComponent<SpriteRenderer>();
        if (sprite != null)
        {
            Color initialColor = sprite.color;
            m_colourBeforePulse = initialColor;
            m_pulsing = true;
            float pulseTime = 0f;
            float perc = 0f;
            bool up = true;
            while (true)
            {
                // Blends between the recorded colour and red; up selects the rising or the falling
                // half.
                sprite.color = Color.Lerp(initialColor, Color.red, up ? perc : 1f - perc);
                pulseTime += Time.unscaledDeltaTime;
                // Each half lasts 0.5 s of unscaled time, so one red round trip takes a second
                // regardless of timeScale.
                perc = pulseTime / 0.5f;

                if (perc > 1f)
                {
                    // Carries the overshoot into the next half; for example, pulseTime 0.52
                    // becomes 0.02 and perc 1.04 becomes 0.04.
                    perc--;
                    pulseTime -= 0.5f;
                    up = !up;
                }
                yield return null;
            }
        }
    }
}
