/// <summary>
/// Playback event ids on the lesson's sync event manager; CKPlayerProgress and CKSportController
/// use the same ids as bare numbers.
/// </summary>
public static class SyncListenEventType
{
    public const int SetAnimationPlayType = -10;
    public const int OnAnimationFinished = -11;
    public const int SetAnimationTime = -12;
}
