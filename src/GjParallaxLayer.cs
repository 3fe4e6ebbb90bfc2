/*
 * Holds one parallax layer's speed, derived from its weight, and tracks how far the layer has
 * moved in space, both in total and since the current section began. At Start it records its
 * starting state for ResetStoredPositions. GjParallax drives Translate, StoreLayerPositions,
 * ResetStoredPositions and OnNewSection on every layer.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Parallax layer.
/// </summary>
public class GjParallaxLayer : MonoBehaviour, IComparable<GjParallaxLayer>
{	
	public LayerNames m_layerName;

	public float m_weight = 1.0f;
	public bool m_animateUVs = true;

	private Vector3 m_totalScroll = Vector3.zero;
	private Vector3 m_sectionScroll = Vector3.zero;
	
	public float TotalScrolledMeters
	{
		get
		{
			// The sign is dropped, so a total x scroll of -40 reports 40.
			return Mathf.Abs( m_totalScroll.x );
		}
	}

	public float SectionScrolledMeters
	{
		get
		{
			return Mathf.Abs( m_sectionScroll.x );
		}
	}


	/// <summary>
	/// Gets the renderers.
	/// </summary>
	/// <value>The renderers.</value>
	public Renderer[] Renderers
	{
		get
		{
			// Builds a fresh array on every call and includes inactive child renderers.
			if( this == null ) //object has been destroyed
			{
				return null;
			}

			//all renderers
			return GetComponentsInChildren<Renderer>( true );
		}
	}

	private Vector3 m_initialLayerPosition;
	private Transform m_Tr;

	private List<Vector3> m_initialPositions = new List<Vector3>();

	// Use this for initialization
	void Start () 
	{
		m_Tr = GetComponent<Transform>();
		StoreLayerPositions();
	}

	public float ScrollSpeed
	{
		get
		{
			if( m_weight == 0.0f )
			{
				//return 0 speed if weight happens to be 0
				return 0.0f;
			} 
			// Heavier layers move more slowly; for example, weight 4 gives speed 0.25.
			return 1.0f/m_weight;
		}
	}

	public int CompareTo( GjParallaxLayer other )
	{
		// Sorts by ascending weight, so RefreshLayers puts lighter, faster layers first.
		return m_weight.CompareTo( other.m_weight );
	}
			
	public void StoreLayerPositions()
	{
		if( m_animateUVs )
		{
			if( this == null )
			{
				return;
			}
			
			// Records one offset per renderer, in GetComponentsInChildren order, replacing the
			// earlier record.
			m_initialPositions.Clear();
			foreach( Renderer rend in Renderers )
			{
				m_initialPositions.Add( rend.materials[0].GetTextureOffset("_MainTex").ToVector3() );
			}
		}
		else
		{
			m_initialLayerPosition = transform.position;
		}
	}
		
	public void ResetStoredPositions()
	{
		if( this == null ) //object has been destroyed
		{
			return;
		}
		
		Renderer[] rends = Renderers;

		if( m_animateUVs )
		{						
			// Each renderer's offset goes back to the one recorded for it.
			for( int i = 0; i < m_initialPositions.Count; i++ )
			{
				if( i < rends.Length )
				{
					rends[i].materials[0].SetTextureOffset( "_MainTex", m_initialPositions[i] );
				}
			}
		}
		else
		{
			transform.position = m_initialLayerPosition;
			m_totalScroll = Vector3.zero;
			m_sectionScroll = Vector3.zero;
		}
	}
	
	public void Translate( Vector3 scroll, Transform relativeTo )
	{
		// Both counters grow by the same vector. m_Tr is set in Start, so this needs Start to have
		// run.
		m_totalScroll += scroll;
		m_sectionScroll += scroll;

		m_Tr.Translate( scroll, relativeTo );
	}
	
	public void OnNewSection()
	{
		// Only the section counter restarts; the total keeps accumulating.
		m_sectionScroll = Vector3.zero;
	}
}
