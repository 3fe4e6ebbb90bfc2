using UnityEngine;

/// <summary>
/// A class that represents a power-up. Power-ups give the player a temporary boost.
/// </summary>
public class GjPowerUp : MonoBehaviour
{
    /// <summary>
    /// The type of power up
    /// </summary>
    [SerializeField]
    public PowerUpFlags powerUpFlags;

    private GjSubPowerUp[] m_subPowerUps;
    public bool wasHit { get; set;}

    void OnEnable()
    {
        m_subPowerUps = GetComponentsInChildren<GjSubPowerUp>(true);
    }

    /// <summary>
    /// Called when the power-up is collect by the player.
    /// </summary>
    public void OnCollect()
    {
        for (int i=0; i<m_subPowerUps.Length; i++)
        {
            m_subPowerUps[i].OnCollect();
        }
    }

}
