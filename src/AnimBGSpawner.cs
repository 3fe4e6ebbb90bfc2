/*
 * Instantiates a prefab in Awake as a child of this object, resetting its local position, scale
 * and rotation so it sits exactly on the spawner.
 */
using UnityEngine;

public class AnimBGSpawner : MonoBehaviour {

    [SerializeField] GameObject m_objToSpawn;

    void Awake() {
        var obj = GameObject.Instantiate(m_objToSpawn);
        obj.transform.parent = transform;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        obj.transform.localRotation = Quaternion.identity;
    }

}
