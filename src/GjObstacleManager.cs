/*
 * Keeps one shared instance, destroying extra copies of this component in Awake, and resets every
 * GjObstacle beneath it, inactive ones included.
 */
using UnityEngine;

public class GjObstacleManager : MonoBehaviour
{
    [HideInInspector]
    public static GjObstacleManager Instance { get; set; }

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(this);
            return;
        }
        Instance = this;
    }

    public void ResetObstacles()
    {
        foreach (GjObstacle obs in GetComponentsInChildren<GjObstacle>(true))
        {
            obs.ResetObstacle();
        }
    }
}
