/// <summary>
/// Lesson camera event ids on EventMgr; LoadingPanel waits for 112 before it closes.
/// </summary>
public static class FireEventType
{
    public const int UpdateCameraScale = 112;
}
