/// <summary>
/// Bind indices of the guide's start page.
/// </summary>
public enum Binding
{
    Start_Btn_Start,
}
