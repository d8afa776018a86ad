using UnityEngine;

/// <summary>
/// The lesson code's log calls: VLog's coloured messages, with warnings in yellow.
/// </summary>
public class DebugHelper : VLog
{
    public static void LogWarning(object msg)
    {
        Log(msg, Color.yellow);
    }
}
