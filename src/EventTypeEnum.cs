/// <summary>
/// Event ids used through GetHashCode(), which for an enum is its value.
/// </summary>
public enum EventTypeEnum
{
    OnRecomSearchClick = 109,
    OnItemClick = 110,
    BackToLoginPanel = EventCode.APP_GOTOLOGIN,
    RefreshOrderPanel = GameEvent.SET_TAP_MENU,
    AlipayASOnResponse = 1001,
}
