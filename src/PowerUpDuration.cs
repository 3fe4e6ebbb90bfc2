/*
 * Serializable pairing of a power-up flag with a number of sections.
 */
using UnityEngine;

[System.Serializable]
public class PowerUpDuration
{
	[SerializeField]
	public PowerUpFlags flag;
	
	[SerializeField]
	public int numSections;
}
