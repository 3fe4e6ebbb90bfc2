/*
 * Shows one health symbol for each save-me allowed in a session and hides the ones already used.
 * Other code sets the static shouldUpdate flag, and the next Update redraws once and clears it.
 */
using UnityEngine;

public class GjLivesCounter : MonoBehaviour
{
    [SerializeField]
    private GameObject m_healthSymbolPrefab;
    private GameObject[] m_healthSymbolInstances;

	[SerializeField]
    private float m_spacingX = 35f;
    public static bool shouldUpdate = false;

    private void Awake()
    {
        m_healthSymbolInstances = new GameObject[GjGameManager.Instance.maxSaveMesPerSession];
        for (int i = 0; i < m_healthSymbolInstances.Length; ++i)
        {
            m_healthSymbolInstances[i] = NGUITools.AddChild(this.gameObject, m_healthSymbolPrefab);
            // Symbols run leftwards from this object, e.g. with spacing 35 they sit at x = 0, -35,
            // -70.
            m_healthSymbolInstances[i].transform.localPosition = new Vector3(-m_spacingX * i, 0, 0);   
        }

        UpdateGraphics();
    }

    private void Update()
    {
        if (shouldUpdate)
        {
            UpdateGraphics();
            shouldUpdate = false;
        }
    }

    private void UpdateGraphics()
    {
        // Symbols from index diff onward are hidden, e.g. 3 allowed and 1 used gives diff 2, so
        // only index 2 goes; Max keeps diff at zero or above.
        int diff  = Mathf.Max(0, GjGameManager.Instance.maxSaveMesPerSession - GjPlayerController.instance.saveMesUsed);
        for(int i = diff; i < m_healthSymbolInstances.Length; ++i) m_healthSymbolInstances[i].SetActive(false);
    }
}
