/*
 * Leaf-level knowledge point exposed through IDataInterface, whose ID, NAME and FREE read Id, Name
 * and Free. LessonInfo builds these from its child JSON.
 */
using UnityEngine;
using LitJson;

[System.Serializable]
public class KnowledgePointInfo: IDataInterface
{
	public int BookId = -1;
	public string Name = string.Empty;
	public string Description = string.Empty;
	public int ParentId = -1;
	public int ComplexLevel = -1;
	public string Code = string.Empty;
	public int Sort = -1;
	public bool Published;
	public bool Free;
	public bool LastNode;
	public int Id = -1;
    public bool IsValid;
    public int ID => Id;

    public string NAME => Name;

    public bool FREE => Free;
}
