/*
 * Logging wrappers with empty bodies; calls through them compile but produce no output.
 */
using UnityEngine;

public static class GjDebug
{
  public static void Log(object message, Object context = null)
  {
  }

  public static void LogWarning(object message, Object context = null)
  {
  }

  public static void LogError(object message, Object context = null)
  {
  }
}
