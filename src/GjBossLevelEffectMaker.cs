/*
 * Listens to GjGameManager.onBoss from Awake until OnDestroy. When a boss starts, every GjSpawner
 * under this object, inactive ones included, gets the serialized boss shader. A false value
 * changes nothing.
 */
using UnityEngine;

public class GjBossLevelEffectMaker : MonoBehaviour 
{
    [SerializeField]
    Shader mBossFxShader;

	// Use this for initialization
	void Awake () 
    {
        GjGameManager.onBoss += SetBoss;
	}

    void OnDestroy()
    {
        GjGameManager.onBoss -= SetBoss;
    }
	
    void SetBoss(bool isBoss)
    {
        if (isBoss)
        {
            GjSpawner[] spawners = GetComponentsInChildren<GjSpawner>(true);
            foreach (GjSpawner spw in spawners)
            {
                spw.SetBossFx(mBossFxShader);
            }
        }
    }
}
