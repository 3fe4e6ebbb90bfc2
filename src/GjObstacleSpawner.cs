/*
 * After the base spawner creates an obstacle prefab, this applies the spawner's settings to each
 * GjObstacle inside it, then refreshes each one through GjObstacle.ProcessDualSpawnable.
 */
using UnityEngine;

public class GjObstacleSpawner : GjDualSpawnableSpawner
{
    #region Public Methods
    protected override GameObject SpawnObj()
    {
        GameObject obstacle = base.SpawnObj();

        GjObstacle[] instantiatedObstacles = obstacle.GetComponentsInChildren<GjObstacle>(true);
        foreach (GjObstacle dualSpawnable in instantiatedObstacles)
        {
            if (dualSpawnable != null)
            {
                // The overrides run in this order, so a later one wins: the full override, then
                // random flags, then flags only, then transforms.
                if (m_overrideDefaultPrefabParams)
                {
                    dualSpawnable.m_isFake = m_isFake;
                    dualSpawnable.m_isInverted = m_isInverted;
                    dualSpawnable.m_objFlags = m_objFlags;
                }

                if (m_randomizeCompoundObjFlags)
                {
                    // The loop repeats until at least one flag is set, so the result is real,
                    // fantasy or both, never neither.
                    var generatedFlags = (ObjectFlags) 0;

                    while (generatedFlags == 0)
                    {
                        if (Utils.RandomBool()) generatedFlags |= ObjectFlags.real;
                        if (Utils.RandomBool()) generatedFlags |= ObjectFlags.fantasy;
                    }
                    // Each obstacle gets its own roll; the spawner keeps the last one, which the
                    // flags-only override below then reapplies.
                    m_objFlags = generatedFlags;

                    dualSpawnable.m_objFlags = generatedFlags;
                }

                if (m_overrideDefaultPrefabObjFlagsOnly)
                {
                    dualSpawnable.m_objFlags = m_objFlags;
                }

                if (m_overrideObstaclesPositionsAndScales)
                {
                    dualSpawnable.RealChild.transform.localPosition = realChildPos;
                    dualSpawnable.RealChild.transform.localScale = realChildScale;
                    dualSpawnable.RealChild.transform.localEulerAngles = realChildEulerAngles;

                    dualSpawnable.FantasyChild.transform.localPosition = fantasyChildPos;
                    dualSpawnable.FantasyChild.transform.localScale = fantasyChildScale; 
                    dualSpawnable.FantasyChild.transform.localEulerAngles = fantasyChildEulerAngles;
                }

                // Runs last so opacity, visibility, damage and rotation follow the final flags and
                // settings.
                GjObstacle.ProcessDualSpawnable(dualSpawnable.gameObject, true);
            }
        }

        return obstacle;
    }
    #endregion
}
