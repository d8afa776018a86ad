/// <summary>
/// Holds panel names as static read-only properties, each returning a fixed literal equal to the
/// property name without any Str suffix, so these names are written down in one place.
/// </summary>
public class PanelPlantformName
{
    public static string RegisterPanelStr { get { return "RegisterPanel"; } }
    public static string HomePanelStr { get { return "HomePanel"; } }

    public static string UserPanel_CameraStr { get { return "UserPanel_Camera"; } }
    public static string PayBatchPanelStr { get { return "PayBatchPanel"; } }

    public static string BookBagPanelStr { get { return "BookBagPanel"; } }

    public static string FreeDayTipPanel { get { return "FreeDayTipPanel"; } }
    public static string SizerPanel { get { return "SizerPanel"; } }
}
