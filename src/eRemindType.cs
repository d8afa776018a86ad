/// <summary>
/// 提示类型: what RemindPanel asks the user to do.
/// </summary>
public enum eRemindType
{
    eBuy,
    eLogin,
}
