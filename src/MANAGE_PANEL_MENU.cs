/// <summary>
/// Pages of the user-centre manage panel.
/// </summary>
public enum MANAGE_PANEL_MENU
{
    UP_LOAD_MAJOR_INFORMATION,
}
