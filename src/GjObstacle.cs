/*
 * An obstacle with a real and a fantasy variant that warns the player once, when the player first
 * comes within a set horizontal distance. On that warning it plays an idle animation, an alert
 * particle and the variants' sounds. If the speed_bomb power-up is set, it plays a poof and hides
 * instead. ResetObstacle re-arms both the warning and the poof so the obstacle can be reused. The
 * static ProcessDualSpawnable applies opacity, visibility, damage and rotation to any dual
 * spawnable from its flags.
 */
using UnityEngine;

[System.Serializable]
public class GjObstacle : GjDualSpawnable
{
    public enum ObstacleAlignTag
    {
        JUMPOVER = 0,
        SLIDEUNDER = 1,
        GROUND = 2,
        NONE = 3
    }

    /// <summary>
    /// Latch so the warning effects fire only on the first frame in range; ResetObstacle clears it.
    /// </summary>
    private bool m_obstacleInRange;
    private GjSubObstacle m_realSubObs;
    private GjSubObstacle m_fantasySubObs;

    private Transform m_trasform;
    private Transform m_playerTrasform;
    /// <summary>
    /// Set by GoUpInSmoke so the poof, sounds and renderer hiding happen only once until reset.
    /// </summary>
    private bool m_poofed;
    /// <summary>
    /// Compared against the absolute x distance only, so it applies both ahead of and behind the
    /// player.
    /// </summary>
    private float m_obstacleWarningRange = 400;
    private Vector3 m_initialPos = Vector3.zero;
    
    public float WarningRange
    {
        get { return m_obstacleWarningRange; }
        set { m_obstacleWarningRange = value; }
    }
    public GjObstacle()
    {
        // The spawn type decides which child names ProcessDualSpawnable looks for, here
        // "Obstacle_real" and "Obstacle_fantasy".
        m_spawnType = SpawnableType.obstacle;
    }

    void Awake()
    {
        // Children must have these exact names; if one is missing, FindChild gives null and
        // reading .gameObject throws.
        m_realChild = this.transform.FindChild("Obstacle_real").gameObject;
        m_fantasyChild = this.transform.FindChild("Obstacle_fantasy").gameObject;        
    }

    void Start()
    {
        // Either child may lack a GjSubObstacle, so every later use of these references checks for
        // null.
        m_realSubObs = m_realChild.GetComponent<GjSubObstacle>();
        m_fantasySubObs = m_fantasyChild.GetComponent<GjSubObstacle>();

        // Fake obstacles get a HologramFx on each sub-obstacle that exists.
        if(m_isFake)
        {
            if(m_realSubObs != null)
            {
                m_realSubObs.gameObject.AddComponent<HologramFx>();
            }
            if(m_fantasySubObs != null)
            {
                m_fantasySubObs.gameObject.AddComponent<HologramFx>();
            }
        }
        // Cached so Update can measure distance each frame without a lookup.
        m_playerTrasform = GjPlayerController.instance.playerWhite.transform;
        m_trasform = this.transform;
        m_initialPos = this.transform.position;
        m_obstacleInRange = false;
    }

    void OnDestroy()
    {
    }

    /// <summary>
    /// Looks up the sub-obstacles afresh rather than using the references cached in Start.
    /// </summary>
    public void ResetObstacle()
    {
        m_obstacleInRange = false;
        m_poofed = false;
        GjSubObstacle realSubObs = m_realChild.GetComponent<GjSubObstacle>();
        if (realSubObs != null) realSubObs.ResetSubObs();

        GjSubObstacle fantasySubObs = m_fantasyChild.GetComponent<GjSubObstacle>();
        if (fantasySubObs != null) fantasySubObs.ResetSubObs();
    }

    public void PlayAnim(string anim)
    {
        if (m_realSubObs != null)m_realSubObs.PlayAnim(anim);
        if (m_fantasySubObs != null)m_fantasySubObs.PlayAnim(anim);
    }

    /// <summary>
    /// Hides both variants' renderers, plays their poof, stops this object's sound and plays the
    /// player's aberration clip once.
    /// </summary>
    private void GoUpInSmoke(bool withEnergy)
    {
        if (m_poofed)
        {
            return;
        }

        GjSubObstacle realSubObs = m_realChild.GetComponent<GjSubObstacle>();
        if (realSubObs != null)
        {
            realSubObs.GetComponent<Renderer>().enabled = false;
            realSubObs.PlayPoof(withEnergy);
        }

        GjSubObstacle fantasySubObs = m_fantasyChild.GetComponent<GjSubObstacle>();
        if (fantasySubObs != null)
        {
            fantasySubObs.GetComponent<Renderer>().enabled = false;
            fantasySubObs.PlayPoof(withEnergy);
        }

        // stop the sounds
        AudioSource soundSource = GetComponent<AudioSource>();
        if (soundSource != null)
        {
            soundSource.Stop();
        }
        GjPlayer player = GjPlayerController.instance.playerWhite;            
        AudioSource playerAudioSource = player.GetComponent<AudioSource>();
        if (playerAudioSource != null)
        {
            playerAudioSource.PlayOneShot(player.aberrationClip);
        }

        m_poofed = true;
    }

    void Update()
    {
        if (!m_obstacleInRange)
        {
            // For example, an obstacle at x=1000 and a player at x=650 are 350 apart, under the
            // default 400, so the warning fires.
            if (Mathf.Abs(m_trasform.position.x - m_playerTrasform.position.x) < m_obstacleWarningRange)
            {
                m_obstacleInRange = true;
                // If speed_bomb is already active on entering range, the obstacle poofs and no
                // warning is given.
                if (GjGameManager.Instance.powerUps.IsSet(PowerUpFlags.speed_bomb))
                {
                    GoUpInSmoke(false);
                }
                else
                {
                    PlayAnim("Idle");
                    // play all the warning effects
                    foreach (var child in m_trasform.GetComponentsInChildren<Transform>())
                    {
                        if (child.name.Equals("ObstacleAlert"))
                        {
                            ParticleSystem ps = child.GetComponent<ParticleSystem>();
                            ps.Play();
                            break;
                        }
                    }

                    if (m_realSubObs != null && m_realSubObs.GetComponent<AudioSource>() != null)
                    {
                        // A variant's sound plays only if its flag is enabled on this obstacle.
                        if (Utils.IsObjFlagEnabled(m_objFlags, ObjectFlags.real))
                        {
                            m_realSubObs.GetComponent<AudioSource>().Play();
                        }                        
                    }

                    if (m_fantasySubObs != null && m_fantasySubObs.GetComponent<AudioSource>() != null)
                    {
                        if (Utils.IsObjFlagEnabled(m_objFlags, ObjectFlags.fantasy))
                        {
                            m_fantasySubObs.GetComponent<AudioSource>().Play();
                        }
                    }
                }
            }
        }
        else if (GjGameManager.Instance.powerUps.IsSet(PowerUpFlags.speed_bomb))
        {
            // Once in range, activating speed_bomb later still poofs it; m_poofed makes repeat
            // calls return at once.
            GoUpInSmoke(false); 
        }
    }

    /// <summary>
    /// Works on collectables as well as obstacles, looking for the component on the object first
    /// and then on its children.
    /// </summary>
    public static void ProcessDualSpawnable(GameObject dualSpawnable, bool atSpawnTime = false)
    {
        GjDualSpawnable _dualSpawnable = dualSpawnable.GetComponent<GjDualSpawnable>();
        if(_dualSpawnable == null)_dualSpawnable = dualSpawnable.GetComponentInChildren<GjDualSpawnable>();

        string postFix = null;
        
        if(_dualSpawnable.SpawnType == GjSpawnable.SpawnableType.collectable)
        {
            postFix = "Collectables";
        }
        else if(_dualSpawnable.SpawnType == GjSpawnable.SpawnableType.obstacle)
        {
            postFix = "Obstacle";
        }
        else
        {
            GjDebug.LogError("BAD STUFF!");
        }

        // get the child obstacles
        GameObject realObstacle = _dualSpawnable.transform.FindChild(string.Format("{0}_real", postFix)).gameObject;
        // With postFix "Obstacle" this finds "Obstacle_real" and "Obstacle_fantasy".
        GameObject fantasyObstacle = _dualSpawnable.transform.FindChild(string.Format("{0}_fantasy", postFix)).gameObject;

        // process opacities
        // ensure that fake platforms are semi transparent
        float opacity = (_dualSpawnable.m_isFake) ? 0.5f : 1f;
        // iterate through all the sprite renderers from real instance
        foreach (SpriteRenderer renderer in realObstacle.GetComponentsInChildren<SpriteRenderer>(true))
        {
            // set opacity while preserving the rest of the colour
            Color cachedColour = renderer.color;
            // Inactive renderers are included, so a variant hidden now already has the right alpha
            // if it is shown later.
            renderer.color = new Color(cachedColour.r, cachedColour.g, cachedColour.b, opacity);
        }
        
        // process state
        // get the real state
        bool shoudBeVisible = Utils.IsObjFlagEnabled(_dualSpawnable.m_objFlags, ObjectFlags.real);
        // set active state
        realObstacle.SetActive(shoudBeVisible);
        
        // repeat for 2nd obstacle
        foreach (SpriteRenderer renderer in fantasyObstacle.GetComponentsInChildren<SpriteRenderer>(true))
        {
            // set opacity while preserving the rest of the colour
            Color cachedColour = renderer.color;
            renderer.color = new Color(cachedColour.r, cachedColour.g, cachedColour.b, opacity);
        }
        
        // process state
        // get the fantasy state
        shoudBeVisible = Utils.IsObjFlagEnabled(_dualSpawnable.m_objFlags, ObjectFlags.fantasy);
        // set active state
        fantasyObstacle.SetActive(shoudBeVisible);

        // disable the damage (used for trails in section editor)
        int trueObstacleDamage = _dualSpawnable.m_isFake ? 0 : 100;
        // Only the first GjSubObstacle under each variant gets the damage: 100 for real obstacles,
        // 0 for fake ones.
        GjSubObstacle realSubObs = realObstacle.GetComponentInChildren<GjSubObstacle>();
        if (realSubObs != null) realSubObs.m_damage = trueObstacleDamage;
        GjSubObstacle fantasySubObs = fantasyObstacle.GetComponentInChildren<GjSubObstacle>();
        if (fantasySubObs != null) fantasySubObs.m_damage = trueObstacleDamage;

        // reset the rotation - this will reset the sprites to their pre randomised state
        if (_dualSpawnable.m_isInverted)
        {
            // An inverted spawnable is flipped 180 degrees about x; either branch replaces any
            // earlier rotation.
            _dualSpawnable.transform.localEulerAngles = new Vector3(180, 0, 0);
        }
        else
        {
            _dualSpawnable.transform.localEulerAngles = new Vector3(0, 0, 0);
        }
    }
}
