/// <summary>
/// Scene loading callback that takes a scene name and a reset-offset flag and returns a bool.
/// </summary>
public delegate bool SceneLoaderDelegate( string sceneName, bool resetOffset );
