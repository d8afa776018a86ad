///--------------------------------------------------------------
/// Description: 数据
///--------------------------------------------------------------

using UnityEngine;

/// <summary>
/// One item's fields, all kept as strings and defaulting to empty. pos and size use the "x,y"
/// format.
/// </summary>
public class GridDropInfo:CKUIBase
{
    public string id = "";
    public string content = "";
    public string img = "";
    public string option_id = "";
    public string idList = "";
    public string answer = "";
    public string type = "";
    public string pos = "";
    public string size = "";
}
