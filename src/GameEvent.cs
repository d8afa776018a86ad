/// <summary>
/// Game event ids on EventMgr; the numbers match the bare ids the listeners use.
/// </summary>
public static class GameEvent
{
    public const int GRADE_CHOOSE = 104;
    public const int GRADE_CHANGE = 107;
    public const int HomeAdImageClick = 108;
    public const int LOGIN_STATE_CHANGE = EventCode.APP_GOTOLOGIN;
    public const int SET_TAP_MENU = 606;
    public const int UI_SIZERITEM_CHOOSE = 706;
    public const int CON_UPDATEKNOWBASEDONE = EventCode.INITKNOWLEDGEPOINTLOADING;
    public const int CON_UPDATEKNOWSUBOK = EventCode.LOADINGKNOWLEDGEPOINTVALUE;
    public const int K_CHANGE_AUDIOTYPE = 3009;
    public const int K_CHANGE_DEFAULT = 3014;
    public const int BUFF_MUTE = 3015;
    public const int CON_BTN_SHOWLOADING = 6002;
    public const int UI_SPECIAL_CHE_PANEL = 7001;
    public const int UPDATE_MANAGE_PANEL = 7002;
}
