/// <summary>
/// Cart and user-centre event ids on EventMgr.
/// </summary>
public static class EventDefine
{
    public const int ON_SHOPCARCELL_ITEM_CLICKED = 801;
    public const int ON_SHOPCARCELL_DELETE = 802;
    public const int ON_SHOPPINGCARTITEM_TOTALPRICE = 803;
    public const int ON_SHOPCARCELL_UPDATE_CARTNUM = 804;
    public const int ON_Shopcar_Empty = 805;
    public const int Switch_UserStop = 806;
    /// <summary>
    /// Same id as GameEvent.SET_TAP_MENU (606), so raising either name reaches listeners of both.
    /// </summary>
    public const int BtnClick_OrderPanelChange = GameEvent.SET_TAP_MENU;
    /// <summary>
    /// Shares 203 with EventCode.APP_GOTOLOGIN and GameEvent.LOGIN_STATE_CHANGE.
    /// </summary>
    public const int LoginPanelStatus = EventCode.APP_GOTOLOGIN;
}
