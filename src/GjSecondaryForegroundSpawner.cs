/*
 * At start, with probability frequency, spawns one randomly chosen background under the parallax
 * secondary-foreground root at this position; otherwise it disables itself. OnDestroy removes the
 * spawned copy along with this object.
 */
using UnityEngine;

public class GjSecondaryForegroundSpawner : MonoBehaviour
{
	[SerializeField]
	public Object[] secondaryBackgrounds;
	
	public float frequency = 1.0f;
	GameObject m_spawnedObj;
	
	void Start()
	{
		// should we spawn this backround?
		if (ShouldSpawn() == true)
		{
			// pick a random bg and spawn it
			int index = Random.Range(0, secondaryBackgrounds.Length);
			m_spawnedObj = (GameObject)Instantiate(secondaryBackgrounds[index]);
			GjSpawner.SetLayerRecursive(m_spawnedObj, gameObject.layer);
			// Parented to the shared root rather than to this spawner, so it does not follow the
			// spawner. That is why OnDestroy destroys it explicitly.
			m_spawnedObj.transform.parent = GjParallax.Instance.SecondaryForegroundRoot;
			m_spawnedObj.transform.position = transform.position;
		}
		else
		{
			gameObject.SetActive(false);
		}
	}
	
	void OnDestroy()
	{
		Destroy(m_spawnedObj);
	}
	
	bool ShouldSpawn()
	{
		float val = Random.Range(0.0f, 1.0f);
		// A frequency of 1 or more always spawns; 0.3 spawns on about three starts in ten.
		return (val <= frequency);	
	}
}
