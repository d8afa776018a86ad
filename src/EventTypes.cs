/// <summary>
/// Book-bag, login and lesson-window event ids on EventMgr; the lesson-window ids are the bare
/// numbers that CKnowledgeQAMgr and KnowleageWindowScience use. KnowleageWindow's prev/next closes
/// the open knowledge point (EVENT_CLOSE_BROWSER) and opens the next (EVENT_ENTER_KNOWLEAGE), as
/// KnowleageWindowScience does with 3003 and 3001.
/// </summary>
public static class EventTypes
{
    public const int EVENT_UPDATE_BOOK_TOTAL_PRICE = EventDefine.ON_SHOPPINGCARTITEM_TOTALPRICE;
    public const int EVENT_UPDATE_BOOK_NODATA_GO = EventDefine.ON_Shopcar_Empty;
    public const int EVENT_UPDATE_BOOK_BUTTON_TEXT = EventDefine.ON_SHOPCARCELL_UPDATE_CARTNUM;
    public const int EVENT_ON_UINPC_CLIKC = 102;
    public const int EVNET_LOGIN_SUCCESS = EventCode.ONLINE_START;
    public const int EVENT_OPEN_PHONEPANEL = EventCode.APP_PREPARE_FINISH;
    public const int EVENT_ENTER_KNOWLEAGE = EventCode.KNOWLEDGEPOINTWINDOW_OPEN;
    public const int EVENT_START_KNOWPOINT_VOICE = GameEvent.K_CHANGE_AUDIOTYPE;
    public const int EVENT_CLOSE_BROWSER = EventCode.KNOWLEDGEPOINTWINDOW_EXIT;
    public const int EVENT_KNOWLEGDE_PANEL_SHOW_PREVPANELBTN = 3050;
    public const int EVENT_KNOWLEGDE_PANEL_SHOW_NEXTPANELBTN = 3051;
    public const int EVENT_KNOWLEGDE_PANEL_ON_PREVPANELBTN_CLICK = 3052;
    public const int EVENT_KNOWLEGDE_PANEL_ON_NEXTPANELBTN_CLICK = 3053;
    public const int EVENT_KNOWLEGDE_PANEL_SETSTATE_PREVPANELBTN = 3054;
    public const int EVENT_KNOWLEGDE_PANEL_SETSTATE_NEXTPANELBTN = 3055;
    public const int EVENT_KNOWLEGDE_PANEL_SETNAME_PREVPANELBTN = 3056;
    public const int EVENT_KNOWLEGDE_PANEL_SETNAME_NEXTPANELBTN = 3057;
    public const int EVENT_KNOWLEGDE_PANEL_SHOW_QABG = 3080;
}
