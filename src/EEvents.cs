/// <summary>
/// Catalogue row event ids on EventMgr.
/// </summary>
public static class EEvents
{
    public const int ENTER_KNOWLEDGE_DETAIL = EventCode.KNOWLEDGEPOINTWINDOW_OPEN;
    public const int SEND_PAGEINDEX_TO_CONTENTINFO = EventID.GetCatNowPage;
    public const int FRESH_CHAPTERITEM_POSITIONINFO = EventID.SetPanelCatalogLandPSize;
}
