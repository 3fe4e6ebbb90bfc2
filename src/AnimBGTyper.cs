/*
 * Deactivates its object on wake unless the manager allows its type to spawn.
 */
using UnityEngine;

public class AnimBGTyper : MonoBehaviour {

    public AnimBGManager.AnimBGTypes animBGType;

    void Awake() {
        if(!GjGameManager.Instance.animBGManager.CanSpawn(animBGType)) {
            gameObject.SetActive(false);
        }
    }
    
}
