/// <summary>
/// Panel names, the same set as PanelPlantformName.
/// </summary>
public class PanelName : PanelPlantformName
{
}
