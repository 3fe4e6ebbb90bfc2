/*
 * Collectable spawnable with real and fantasy child groups, found by name in Awake. Start sets
 * each group's mode, and ResetCollectable resets both.
 */
using UnityEngine;
using GameJolt.APIFramework;

public class GjCollectable : GjDualSpawnable 
{
	private GjCollectableGroup m_realGroup;
	private GjCollectableGroup m_fantasyGroup;

	public GjCollectable()
	{
		m_spawnType = SpawnableType.collectable;
	}

	// Use this for initialization
	void Awake () 
	{
		m_realChild = transform.FindChild("Collectables_real").gameObject;
		m_fantasyChild = transform.FindChild("Collectables_fantasy").gameObject;
	}

	// Use this for initialization
	void Start () 
	{
		m_fantasyGroup = m_fantasyChild.GetComponent<GjCollectableGroup>();
		m_fantasyGroup.Configure(false);

		m_realGroup = m_realChild.GetComponent<GjCollectableGroup>();
		m_realGroup.Configure(true);
	}

	/// <summary>
	/// Relies on Start having run, because the group fields are assigned there.
	/// </summary>
	public void ResetCollectable()
	{
		m_fantasyGroup.ResetCollectableGroup();
		m_realGroup.ResetCollectableGroup();
	}

}
