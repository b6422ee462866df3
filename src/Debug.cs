/*
 * Shadows UnityEngine.Debug for global-namespace code with static wrappers. Log, LogWarning,
 * LogError and LogException pass their arguments to Unity's logger only while isDebugBuild is
 * true.
 */
using UnityEngine;

public static class Debug
{
    /// <summary>
    /// Public and mutable. Setting it false silences every wrapper here, including errors and
    /// exceptions.
    /// </summary>
    public static bool isDebugBuild = true;

    public static void Log(object text)
    {
        if (isDebugBuild)
        {
            UnityEngine.Debug.Log(text);
        }
    }
    public static void LogWarning(object text)
    {
        if (isDebugBuild)
        {
            UnityEngine.Debug.LogWarning(text);
        }
    }
    public static void LogWarning(object text, UnityEngine.Object obj)
    {
        if (isDebugBuild)
        {
            UnityEngine.Debug.LogWarning(text, obj);
        }
    }
    public static void LogError(object text)
    {
        if (isDebugBuild)
        {
            UnityEngine.Debug.LogError(text);
        }
    }
    public static void LogException(System.Exception exception)
    {
        if (isDebugBuild)
        {
            UnityEngine.Debug.LogException(exception);
        }
    }
}
