/*
 * Applies a real or fantasy mode to every GjSubCollectable under this object, inactive ones
 * included, and resets them all on request.
 */
using UnityEngine;
using ZalnoZa.Serialisation;
using GameJolt.APIFramework;

public class GjCollectableGroup : MonoBehaviour 
{
	GjSubCollectable[] m_collectables;

	private bool m_isReal = true;

	// Use this for initialization
	void Start () 
	{
		m_collectables = GetComponentsInChildren<GjSubCollectable>(true);
		for( int i =0; i<m_collectables.Length; i++)
		{
			if (m_collectables[i] != null)
				m_collectables[i].Configure(m_isReal);
		}
	}
	public void Configure(bool isReal)
	{
		m_isReal = isReal;
		// Reruns Start so children found earlier get the new mode immediately; the flag is also
		// kept for Start's own run.
		Start();
	}
	
	public void ResetCollectableGroup() 
	{
		// Re-scans the children, so any sub-collectables added since Start are reset as well.
		m_collectables = GetComponentsInChildren<GjSubCollectable>(true);
		for( int i =0; i<m_collectables.Length; i++)
		{
			m_collectables[i].ResetSubCollectable();
		}

	}
}
