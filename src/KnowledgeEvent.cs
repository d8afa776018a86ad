/// <summary>
/// Lesson model event ids cast to int for EventMgr.
/// </summary>
public enum KnowledgeEvent
{
    Cote_Model_Trigger = 6010,
}
