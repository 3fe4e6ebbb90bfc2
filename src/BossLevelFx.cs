/*
 * Switches this renderer's material between its original shader and a boss shader. The choice is
 * made once in Start from whether the current section is a boss section, then again on each
 * GjGameManager.onBoss event until the object is destroyed.
 */
using UnityEngine;

public class BossLevelFx : MonoBehaviour
{
    private Material mMaterial;
    private Shader mDefaultShader;

    [SerializeField]
    private Shader mBossLevelShader;

	void Start ()
    {
        mMaterial = GetComponent<Renderer>().material;
        mDefaultShader = mMaterial.shader;

        ToggleBossFX(GjGameProgressManager.CurrentLevel.IsCurrentSectionBossSection);
        GjGameManager.onBoss += ToggleBossFX;
    }

    void OnDestroy()
    {
        GjGameManager.onBoss -= ToggleBossFX;
    }

    void ToggleBossFX(bool bossLevel)
    {        
        mMaterial.shader = bossLevel ? mBossLevelShader : mDefaultShader;
    }
}
