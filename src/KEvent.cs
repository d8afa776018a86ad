/// <summary>
/// Lesson K event ids raised from code rather than from the lesson's JSON.
/// </summary>
public static class KEvent
{
    public const int dissect = 9001;
}
