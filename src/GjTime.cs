/*
 * A thin wrapper that reads and writes Unity's global Time.timeScale.
 */
using UnityEngine;

public static class GjTime
{
	public static float timeScale
	{
		get
		{
			return Time.timeScale;
		}
		set
		{
			Time.timeScale = value;
		}
	}
}
