/// <summary>
/// Special chemistry event ids on EventMgr.
/// </summary>
public static class TriggerEvent
{
    public const int CHEMIST_EVENT_OBLIE = 6027;
}
