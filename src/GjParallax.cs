/*
 * Scrolls every parallax layer in the scene each frame, using a scroll value that callers push
 * through the static Scroll method. Awake collects all GjParallaxLayer objects and sorts them by
 * weight. Update then does one of two things for each layer: it shifts the layer's main texture
 * offset, or it translates the layer relative to the camera. Both are scaled by m_baseSpeed and
 * the layer's ScrollSpeed. The stored scroll value is reused every frame until replaced, and the
 * reset, store and section calls are forwarded to every collected layer.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GjParallax : MonoBehaviour
{
	/// <summary>
	/// FlipZValue mirrors z about half this offset, so z becomes 330 - z. For example, 100 becomes
	/// 230, and flipping twice restores the original value.
	/// </summary>
	public static float PARALLAX_FLIP_Z_OFFSET = 330;
	
	public Camera ParallaxCamera
	{
		get
		{
			// Falls back to the main camera on first use when no camera was assigned to m_camera.
			if( null == m_camera )
				m_camera = Camera.main;
			return m_camera;
		}
	}

	public bool ShouldScroll
	{
		get;
		set;
	}		

	public GjParallaxScroller ScrollerScript
	{
		get;
		set;
	}

	public Transform ForegroundRoot
	{
		get;
		private set;
	}

	public Transform SecondaryForegroundRoot
	{
		get;
		private set;
	}

	public Transform MasterBackgroundRoot
	{
		get;
		private set;
	}

	public Transform SecondaryMasterBackgroundRoot
	{
		get;
		private set;
	}

	public Transform ObstaclesRoot
	{
		get;
		private set;
	}

	public Camera m_camera;
	public Vector2 m_baseSpeed;

	//singleton
	private static GjParallax s_instance;
	public static GjParallax Instance
	{
		get
		{
			// Found once by a scene search and then cached; if no instance exists this stays null
			// and Scroll would throw.
			if( null == s_instance )
				s_instance = FindObjectOfType( typeof(GjParallax) ) as GjParallax;
			return s_instance;
		}
	}

	/////////////////////////////////////////////////////////////////////////////
	private GjParallaxLayer[] m_layers;
	private Vector2 m_scrollValue;

	//////////////////////////////////////////////////////////////////////////////
	//Unity functions
	//////////////////////////////////////////////////////////////////////////////
	public void Awake()
	{
		Init();
	}

	public void Init()
	{
		ShouldScroll = true;

		RefreshLayers();
	}

	void Start()
	{
		ForegroundRoot = transform.FindChild("ScrollLayer: Foreground" );
		// Searched under ForegroundRoot rather than this transform, so the foreground child must
		// exist or this line throws.
		SecondaryForegroundRoot = ForegroundRoot.FindChild("ScrollLayer: SecondaryForeground");
		MasterBackgroundRoot = transform.FindChild("ScrollLayer: MasterBackground");
		ObstaclesRoot = transform.FindChild("ScrollLayer: Obstacles");
		SecondaryMasterBackgroundRoot = transform.FindChild("ScrollLayer: MasterBackground2");
	}

	public void FlipZValue( string tag ) 
	{
		GameObject[] gos = GameObject.FindGameObjectsWithTag( tag );
		foreach( GameObject go in gos )
		{
			Vector3 localPos = go.transform.localPosition;
			localPos.z = -(localPos.z-PARALLAX_FLIP_Z_OFFSET);
			go.transform.localPosition = localPos;
		}
	}

	//////////////////////////////////////////////////////////////////////////////
	//public functions
	//////////////////////////////////////////////////////////////////////////////
	public void RefreshLayers()
	{
		// Only layers that exist at call time are collected; layers spawned later are not scrolled
		// until this runs again.
		List< GjParallaxLayer > layers = new List< GjParallaxLayer >( FindObjectsOfType( typeof( GjParallaxLayer ) ) as GjParallaxLayer[] );

		//sort layers by weight (for proper z-ordering)
		layers.Sort();
		m_layers = layers.ToArray();	
	}

	public void ResetLayerPositions()
	{					
		foreach( GjParallaxLayer layer in m_layers )
		{
			layer.ResetStoredPositions();			
		}
	}

	public void OnNewSection()
	{
		foreach( GjParallaxLayer layer in m_layers )
		{
			layer.OnNewSection();
		}
	}

	public void StoreLayerPositions()
	{
		foreach( GjParallaxLayer layer in m_layers )
		{
			layer.StoreLayerPositions();
		}
	}

	public static void Scroll( Vector2 scrollValue )
	{
		// Calls made while scrolling is off are dropped, so the earlier value is used again once
		// scrolling resumes.
		if( Instance.ShouldScroll )
		{
			Instance.DoScroll( scrollValue );
		}
	}
	
	//////////////////////////////////////////////////////////////////////////////
	//private methods
	//////////////////////////////////////////////////////////////////////////////
	private void DoScroll( Vector2 scrollValue )
	{
		// The value is only stored here; Update applies the same value every frame until the next
		// Scroll call.
		m_scrollValue = scrollValue;
	}

	void Update()
	{
		if( !ShouldScroll )
		{
			return;
		}
		
		// Layers stay still while a level is loading.
		if( GjGameManager.IsLevelLoading )
		{
			return;
		}

		//scroll layers
		foreach( GjParallaxLayer layer in m_layers )
		{
			// Skips layers destroyed since the last RefreshLayers; Unity's overloaded null check
			// catches destroyed objects.
			if(null == layer)
			{
				continue;
			}
			
			if( layer.m_animateUVs )
			{
				Renderer[] renderers = layer.Renderers;
				if( null != renderers )
				{
					foreach( Renderer r in layer.Renderers )
					{
						if( r.enabled )
						{
							Vector2 uv = r.materials[0].GetTextureOffset("_MainTex");

							// The offset advances by baseSpeed.x * ScrollSpeed * scroll.x / 800
							// and wraps into [0, 0.5). For example, base 1, weight 2 and scroll 16
							// advance it by 0.01, and the y offset is kept.
							float updatedMagicNumber = m_scrollValue.x/800;
							float xValue = Mathf.Repeat( uv.x + m_baseSpeed.x * layer.ScrollSpeed * updatedMagicNumber, 0.5f);
							
							Vector2 offset = new Vector2( xValue, uv.y );

							r.materials[0].SetTextureOffset( "_MainTex", offset );
						}
					}
				}
			}
			//its a game object 
			else
			{
				// X is negated so content moves against the scroll, then each axis is scaled by
				// the camera's right vector and the speeds. For example, scroll 10, right.x 1,
				// base 1 and weight 2 give -5.
				Vector3 scrollBy = new Vector3( -m_scrollValue.x, m_scrollValue.y, 0.0f );
				scrollBy.x *= ParallaxCamera.transform.right.x * m_baseSpeed.x * layer.ScrollSpeed; //account for different camera orientations!
				scrollBy.y *= ParallaxCamera.transform.right.y * m_baseSpeed.y * layer.ScrollSpeed; //account for different camera orientations!
				layer.Translate( scrollBy, ParallaxCamera.transform );
			}
		}
	}
}
