/*
 * Small extension helpers for Transform, Vector2 and Vector3.
 */
using UnityEngine;
using System.Collections.Generic;

public static class GjClassExtensions
{
	public static Transform[] GetImmediateChildren( this Transform trans )
	{
		List< Transform > children = new List< Transform >(  );

		foreach( Transform t in trans )
		{
			// Enumerating a Transform yields its direct children, and this check keeps only those.
			if( t.parent == trans )
				children.Add( t );
		}

		return children.ToArray(  );
	}

	/// <summary>
	/// Interpolates per component, with deltaTime as the fraction; Mathf.Lerp clamps it to 0–1.
	/// </summary>
	public static Vector3 Lerp(this Vector3 vec, Vector3 target, float deltaTime)
	{
		Vector3 newVec = Vector3.zero;
		newVec.x = Mathf.Lerp(vec.x, target.x, deltaTime);
		newVec.y = Mathf.Lerp(vec.y, target.y, deltaTime);
		newVec.z = Mathf.Lerp(vec.z, target.z, deltaTime);

		return newVec;
	}

	public static Vector3 ToVector3(this Vector2 vec)
	{
		// z becomes 0.
		return new Vector3(vec.x, vec.y);
	}

	public static Vector2 ToVector2(this Vector3 vec)
	{
		// z is dropped.
		return new Vector2(vec.x, vec.y);
	}

}
