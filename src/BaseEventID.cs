/// <summary>
/// Event ids cast to int for EventMgr and the legacy EventManager bus (SelectCity sits beside the
/// province 601 and id 603 pickers).
/// </summary>
public enum BaseEventID
{
    UpdateLoginPanel = EventCode.APP_PREPARE_FINISH,
    OnHomePageOpen = EventCode.ONLINE_START,
    SelectCity = 602,
    OnKnowledgeActivat = EventCode.KNOWLEDGEPOINTWINDOW_OPEN,
}
