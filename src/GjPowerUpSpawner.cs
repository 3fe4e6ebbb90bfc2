using UnityEngine;

/// <summary>
/// A spawner that creates new power-ups when the player is near. Power-ups are given to the player when collection.
/// </summary>
public class GjPowerUpSpawner : GjSpawner
{

    /// <summary>
    /// Spawns the object.
    /// </summary>
    /// <returns>The object.</returns>
    protected override GameObject SpawnObj()
    {
        GameObject obj = base.SpawnObj();
        GjPowerUp powerUp = obj.GetComponent<GjPowerUp>();
        return obj;
    }
}
