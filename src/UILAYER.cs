/// <summary>
/// The layers that UIMgr opens windows in, above its panel stack.
/// </summary>
public enum UILAYER
{
    MID,
    TOP,
}
