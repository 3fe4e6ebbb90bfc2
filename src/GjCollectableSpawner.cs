/*
 * Spawns an object through the base spawner, then applies this spawner's inspector settings to
 * every GjCollectable under it, inactive ones included. The settings go on in a fixed order: full
 * parameter override, optional random flags, flags-only override, then child transform overrides.
 * Later steps overwrite earlier ones.
 */
using UnityEngine;

public class GjCollectableSpawner : GjDualSpawnableSpawner
{
    protected override GameObject SpawnObj()
    {
        GameObject spawned = base.SpawnObj();
        GjCollectable[] collectables = spawned.GetComponentsInChildren<GjCollectable>(true);
        foreach (GjCollectable collectable in collectables)
        {
            if (m_overrideDefaultPrefabParams)
            {
                collectable.m_isFake = m_isFake;
                collectable.m_isInverted = m_isInverted;
                collectable.m_objFlags = m_objFlags;
            }

            if (m_randomizeCompoundObjFlags)
            {
                // Starting at zero and looping until a bit is set keeps the result from being
                // empty. Each pass sets real and fantasy independently, so the outcome is real,
                // fantasy or both, and a pass that sets neither (one chance in four) repeats.
                ObjectFlags flags = 0;
                while (flags == 0)
                {
                    if (Utils.RandomBool())
                    {
                        flags |= ObjectFlags.real;
                    }
                    if (Utils.RandomBool())
                    {
                        flags |= ObjectFlags.fantasy;
                    }
                }
                // Storing the roll on the spawner too means the flags-only override below writes
                // the same value again, and later reads of m_objFlags see the last roll.
                m_objFlags = flags;
                collectable.m_objFlags = flags;
            }

            if (m_overrideDefaultPrefabObjFlagsOnly)
            {
                collectable.m_objFlags = m_objFlags;
            }

            if (m_overrideObstaclesPositionsAndScales)
            {
                // Local transforms are overwritten, so the prefab's own placement of its real and
                // fantasy children is discarded whenever this flag is on, as it is by default.
                collectable.RealChild.transform.localPosition = realChildPos;
                collectable.RealChild.transform.localScale = realChildScale;
                collectable.RealChild.transform.localEulerAngles = realChildEulerAngles;
                collectable.FantasyChild.transform.localPosition = fantasyChildPos;
                collectable.FantasyChild.transform.localScale = fantasyChildScale;
                collectable.FantasyChild.transform.localEulerAngles = fantasyChildEulerAngles;
            }

            GjObstacle.ProcessDualSpawnable(spawned, true);
        }
        return spawned;
    }
}
