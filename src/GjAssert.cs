/*
 * Editor-only assertions: the Conditional attribute removes calls to these methods from builds
 * without UNITY_EDITOR, and a failed condition pauses the editor through Debug.Break.
 */
using UnityEngine;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public static class GjAssert
{    
    [Conditional("UNITY_EDITOR")]
    public static void Assert(bool condition)
    {
        if (!condition)
        {
            Debug.Break();
        }
    }

    [Conditional("UNITY_EDITOR")]
    public static void AssertMsg(bool condition, string message)
    {
        if (!condition)
        {
            GjDebug.LogWarning(message);
            Debug.Break();
        }
    }

    [Conditional("UNITY_EDITOR")]
    public static void Throw(string message)
    {
        GjDebug.LogWarning(message);
    }
}
