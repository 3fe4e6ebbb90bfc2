using UnityEngine;

public class GjLevelLoader
{
	// Member Objects
	GjLevelGenerator m_levelGenerator;
	
	// Member Variables
	AsyncLoaderTask m_loadTask = null;
	System.Action m_onLoadCompleteFn = null;

	// Scene Currently Loading
	GjLevelData m_loadingLevelSection;
	// Scene Marked to load next
	GjLevelData m_nextLevelSection;
	
	// Set by FTUE in the GjLevelData, this will make the ObstaclesFile NOT load
	bool ignoreBespokeLevelSectionData = false;
	
	public static Vector3 BaseOffset {get; set;}
	
	public GjLevelLoader( GjLevelGenerator levelGenerator )
	{
		m_levelGenerator = levelGenerator;
		BaseOffset = Vector3.zero;
	}
	
	public void OnDestroy()
	{
		GjGameProgressManager.Finalise();
	}

	public void LoadCurrentSection(System.Action onLoadComplete = null, bool clearPreviousScene = false, bool resetParallaxOffset = false)
	{
		m_onLoadCompleteFn = onLoadComplete;
		
		GjLevelData currentLevelSection = GjGameProgressManager.CurrentLevel.GetCurrentSection();
		GjLevelData nextLevelSection = GjGameProgressManager.CurrentLevel.GetNextSection();
		LoadLevelSection( currentLevelSection, nextLevelSection, clearPreviousScene, resetParallaxOffset );
	}
	
	public void LoadLevelSection( GjLevelData levelSection, GjLevelData nextLevelSection, bool clearPreviousScene = false, bool resetLevelOffset = false )
	{
		// Clear previous scene?
		if (clearPreviousScene)
		{
			SceneSerializer.Instance.ClearScene(false);
		}
		
		// check to see if a load task is already in progress
		if (m_loadTask == null )
		{	
			// track the loading level
			m_loadingLevelSection = levelSection;
			// track the next level to be marked for loading
			m_nextLevelSection = nextLevelSection;
			
			// Should we ignore the ObstaclesFile for this LevelData pair
			ignoreBespokeLevelSectionData = (levelSection.isFTUE && levelSection.IsSectionTutoriaCompleted()) ? true : false;
			
			// Should we skip loading the tiles?
			if(string.IsNullOrEmpty(levelSection.tilesFile))
			{
					// Add Section mesh
					m_loadTask = null;
					OnLevelSectionTilesLoaded(m_loadTask, resetLevelOffset);
			}
			else
			{
				// start teh loading proecss
				m_loadTask = SceneSerializer.Instance.LoadScene( levelSection.tilesFile, OnLevelSectionTilesLoaded, resetLevelOffset );
			}
		}
	}
	
	void OnLevelSectionTilesLoaded( AsyncLoaderTask task, bool resetLevelOffset )
	{
		// Check whether this is actually the task
		if (task == m_loadTask)
		{		
			// LOAD SCOPES
			{
				// Release Task
				SceneSerializer.Instance.ReleaseLoaderTask(m_loadTask);
			}

			float sectionLength = 0;

			// Should we ignore loading FTUE section?
			if (ignoreBespokeLevelSectionData || string.IsNullOrEmpty(m_loadingLevelSection.obstaclesFile))
			{
				// POSITIONAL CLAMPING
				var BaseOffset_copy = BaseOffset; // required to set a property
				{		
					// Add Section mesh
					sectionLength = m_levelGenerator.GenerateSection( GjGameProgressManager.CurrentLevel.GetCurrentSection(), GjGameProgressManager.CurrentLevel.GetCurrentSection().sectionSpawnOffset);
					
					// Global Offset
					BaseOffset_copy.x += sectionLength;
				}

				BaseOffset = BaseOffset_copy;
				
				// apply the offset after generating decorations, so the collider equals the sectionLength
				SceneSerializer.Instance.levelOffset = BaseOffset.x;

				// LOAD SCOPES
				{
					// Start decoration processing, only if there was no bespoke file.
					if (string.IsNullOrEmpty(m_loadingLevelSection.tilesFile))
					{
						m_levelGenerator.GenerateSectionTiles( GjGameProgressManager.CurrentLevel.GetCurrentSection(), sectionLength, GjGameProgressManager.CurrentLevel.GetCurrentSection().sectionSpawnOffset);
					}

					// this will mean the game progress cannot update the level progress
					GjGameManager.IsLevelLoading = false;
					
					// perform the callback
					if (m_onLoadCompleteFn != null)
					{
						System.Action callback = m_onLoadCompleteFn;
						m_onLoadCompleteFn = null;
						callback();
					}
				}
			}
			else
			{
				// the file's tiles are placed along the obstacles layer from the base offset
				float sectionStartX = m_levelGenerator.m_obstaclesLayer.transform.position.x + BaseOffset.x;
				// Perform the scene load
				m_loadTask = SceneSerializer.Instance.LoadScene( m_loadingLevelSection.obstaclesFile, OnLevelSectionLoaded, resetLevelOffset );
				// get the offset
				sectionLength = SceneSerializer.Instance.levelOffset;
				m_levelGenerator.MarkSection(sectionStartX, SceneSerializer.Instance.sectionEnd);
			}
			
			// switch to the timescale for this level
			GjGameManager.Instance.currentTimeScale = m_loadingLevelSection.timeScale;
			GjGameManager.Instance.nextTimeScale = ( m_nextLevelSection == null ) ? m_loadingLevelSection.timeScale : m_nextLevelSection.timeScale;
			
			// track the section length
			GjGameManager.Instance.sectionLength = sectionLength;
			GjGameProgressManager.CurrentLevel.length = sectionLength;

			// let everything know that we've just switched scenes
			GjParallax.Instance.OnNewSection();
		}
	}
	
	void OnLevelSectionLoaded( AsyncLoaderTask task, bool resetLevelOffset )
	{
		// check whether this is actually the task
		if (task == m_loadTask && m_loadTask != null )
		{
			// POSITIONAL CLAMPING
			var l_levelBaseOffset_copy = BaseOffset;	// required to set a property
			{
				// apply the offset after generating decorations, so the collider equals the sectionLength
				l_levelBaseOffset_copy.x += SceneSerializer.Instance.levelOffset;
			}	
			BaseOffset = l_levelBaseOffset_copy;        // end POSITIONAL CLAMPING
			
			// LOAD SCOPES
			{
				// Release Task
				SceneSerializer.Instance.ReleaseLoaderTask(m_loadTask);

				// Always release task and null the value, even if different are null or not, no tasks should leak.
				m_loadTask = null;
				m_loadingLevelSection = null;

				// this will mean the game progress cannot update the level progress
				GjGameManager.IsLevelLoading = false;
				
				// refresh layers
				GjParallax.Instance.RefreshLayers();

				// perform the callback
				if (m_onLoadCompleteFn != null)
				{
					System.Action callback = m_onLoadCompleteFn;
					m_onLoadCompleteFn = null;
					callback();
				}
			}
		}
	}
}
