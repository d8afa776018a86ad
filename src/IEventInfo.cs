/// <summary>
/// Marks the listener holders (EventInfo and its generic forms) that EventMgr keeps per event id.
/// </summary>
public interface IEventInfo
{
}
