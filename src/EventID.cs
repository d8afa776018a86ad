/// <summary>
/// Catalogue and sports-window event ids on EventMgr.
/// </summary>
public static class EventID
{
    public const int 自动操作游戏 = EventTypes.EVENT_ON_UINPC_CLIKC;
    public const int SetPanelCatalogLandPSize = 901;
    public const int BookTogIn = 902;
    public const int GetCatNowPage = 903;
    public const int SWITCH_BACKGROUND = EventTypes.EVENT_KNOWLEGDE_PANEL_SHOW_QABG;
    public const int AUDIO_ISOPEN_SETTING_GLOBAL = GameEvent.K_CHANGE_AUDIOTYPE;
}
