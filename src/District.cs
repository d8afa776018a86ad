/// <summary>
/// A province, city or district of the region pickers.
/// </summary>
public class District
{
    public string Id;
    public string Name;
}
