/*
 * A coin-like piece of a collectable. While the coin-magnet power-up is on and its player is in
 * range, it accelerates toward that player. On collection it hides, places a pooled particle at
 * its position and destroys itself. Configure chooses whether it follows the white (real) player
 * or the black one.
 */
using UnityEngine;

/// <summary>
/// A sub-collectable.
/// </summary>
public class GjSubCollectable : MonoBehaviour
{
	/// <summary>
	/// The amount of damage dealt when crashing into an obstacle.
	/// </summary>
	public int m_health = 2;

	/// <summary>
	/// The score.
	/// </summary>
	public int score = 1;

	private Renderer m_renderer;
	private Transform m_transform;
    private Transform m_playerTrans;

    private float m_speed;

    private bool m_isRealSide = true;

    void Awake()
    {
		m_renderer = GetComponent<Renderer>();
        m_transform = GetComponent<Transform>();
        m_speed = GjGameManager.Instance.powerUps.magnetSpeed;
    }

    /// <summary>
    /// Calls Start directly, so the tracked player switches at once even after Unity's own Start
    /// has run.
    /// </summary>
    public void Configure(bool isReal)
    {
        m_isRealSide = isReal;
        Start();
    }

    void Start()
    {
	    if (m_isRealSide)
        {
            m_playerTrans = GjGameManager.Instance.playerCntrl.playerWhite.transform;
        }
        else
        {
            m_playerTrans = GjGameManager.Instance.playerCntrl.playerBlack.transform;
        }
	}
    public void ResetSubCollectable()
    {
		m_renderer.enabled = true;
        // Puts speed back to its base value, since the magnet pull had been increasing it.
        m_speed = GjGameManager.Instance.powerUps.magnetSpeed;
    }
	
	// Update is called once per frame
	void Update ()
    {
        // Does nothing unless the magnet flag is set; otherwise it checks range every frame.
        if (GjGameManager.Instance.powerUps.IsSet(PowerUpFlags.coin_magnet))
        {
            Vector3 dir = m_playerTrans.position - m_transform.position;
            // Compares squared distances to avoid a square root, so sqrMagnetRange is already a
            // squared value.
            float sqrDist = Vector3.SqrMagnitude(dir);
            bool moving = sqrDist < GjGameManager.Instance.powerUps.sqrMagnetRange;

            if (moving)
            {
                m_speed += GjGameManager.Instance.powerUps.magnetAcceleration * Time.deltaTime;
                // Speed is a per-frame step that grows by magnetAcceleration per second. For
                // example, speed 2 and acceleration 10 give a step of about 2.17 after one frame
                // at 60 fps.
                m_transform.position += dir.normalized * m_speed; 
            }
        }
	}
	
    public void OnCollect()
    {
        //transform
        m_renderer.enabled = false;

        //particle
        GameObject obj = GjPoolManager.instance.GetObject("Particles", "CoinCollect");
        // If the pool returns null, no particle is shown, but the coin is still removed.
        if (obj != null)
        {
            obj.transform.position = transform.position;
            obj.transform.localRotation = Quaternion.identity;
            obj.transform.localScale = Vector3.one;
        }
        // The particle is not parented to this object, so it outlives the destroyed coin.
        DestroyObject(gameObject);
    }
}
