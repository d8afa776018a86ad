using System.Collections; using System.Collections.Generic;
/// <summary>
///  大理石瓶专用
/// </summary>
public class CKChemistryMarbleBottleItem : CKChemistryClickBaseItem
{
}
