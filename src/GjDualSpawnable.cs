/*
 * Serializable spawnable carrying fake, inverted and object-flag settings, defaulting to both real
 * and fantasy, plus read-only access to its real and fantasy child objects.
 */
using UnityEngine;

[System.Serializable]
public class GjDualSpawnable : GjSpawnable
{
    [SerializeField]
    public bool m_isFake = false;
    [SerializeField]
    public bool m_isInverted = false;
    [SerializeField]
    public ObjectFlags m_objFlags = ObjectFlags.real | ObjectFlags.fantasy;

    public GameObject RealChild { get { return m_realChild; } }
    public GameObject FantasyChild { get { return m_fantasyChild; } }

    protected GameObject m_realChild;
    protected GameObject m_fantasyChild;
}
