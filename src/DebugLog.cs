using UnityEngine;

/// <summary>
/// The game's log, written through the engine's debug log.
/// </summary>
public class DebugLog
{
    public static void Log(object message)
    {
        Debug.Log(message);
    }

    public static void LogWarning(object message)
    {
        Debug.LogWarning(message);
    }
}
