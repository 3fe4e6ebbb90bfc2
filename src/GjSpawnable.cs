/*
 * Base component that tags an object as spawnable, obstacle or collectable. It reads as spawnable
 * unless a subclass assigns m_spawnType.
 */
using UnityEngine;

[System.Serializable]
public class GjSpawnable : MonoBehaviour
{
    public enum SpawnableType
    {
        spawnable,
        obstacle,
        collectable,
    }

    protected SpawnableType m_spawnType;
    public SpawnableType SpawnType { get { return m_spawnType; } }
}
