/// <summary>
/// Loading-overlay event ids of the PC build, cast to int for EventMgr: the overlay follows the
/// lesson's loading (3002) and returns when the lesson exits (3003).
/// </summary>
public enum EEvent
{
    ToggleLoading = EventCode.LOADINGKNOWLEDGEPOINT,
    ToggleLoadingFor3D = EventCode.KNOWLEDGEPOINTWINDOW_EXIT,
    OpenLoading = 1002,
}
