/*
 * Spawner settings for dual spawnables: override switches, flags and child transforms that
 * subclasses such as GjCollectableSpawner apply after spawning. SetParams and
 * RandomizeCompoundObjFlags only set fields, so they affect spawns made after the call.
 */
using UnityEngine;

public class GjDualSpawnableSpawner : GjSpawner
{
    // Set in editor
    public bool m_overrideDefaultPrefabParams = false;
    public bool m_overrideDefaultPrefabObjFlagsOnly = false;
    public bool m_isFake = false;
    public bool m_isInverted = false;
    public bool m_randomizeCompoundObjFlags = false;

    /// <summary>
    /// Hidden from the inspector; it is filled by SetParams or by a subclass's flag randomization.
    /// </summary>
    [HideInInspector]
    public ObjectFlags m_objFlags;

    public bool m_overrideObstaclesPositionsAndScales = true;
    public Vector3 realChildPos = Vector3.zero;
    public Vector3 realChildScale = Vector3.one;
    public Vector3 realChildEulerAngles = Vector3.zero;
    public Vector3 fantasyChildPos = Vector3.zero;
    public Vector3 fantasyChildScale = Vector3.one;
    public Vector3 fantasyChildEulerAngles = Vector3.zero;

    public virtual void RandomizeCompoundObjFlags()
    {
        m_randomizeCompoundObjFlags = true;
    }

    /// <summary>
    /// Turns on the full override, so the given fake, inverted and flag values replace the prefab's
    /// own.
    /// </summary>
    public virtual void SetParams(bool isFake, bool isInverted, ObjectFlags flags)
    {
        m_overrideDefaultPrefabParams = true;
        m_isFake = isFake;
        m_isInverted = isInverted;
        m_objFlags = flags;
    }
}
