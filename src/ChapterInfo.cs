/*
 * Chapter node exposed through IDataInterface, where ID, NAME and FREE read Id, Name and Free. Its
 * child nodes are kept as raw JsonData until the Linfos property is first read. That read turns
 * them into LessonInfo objects and keeps only the published ones.
 */
using System.Net.Mime;
using UnityEngine;
using LitJson;
using System.Collections.Generic;

[System.Serializable]
public class ChapterInfo: IDataInterface
{
    [SerializeField]
    private List<LessonInfo> linfos;

    public List<LessonInfo> Linfos
    {
        get
        {
            // The list is built once on first read and then cached, so later changes to ChildNode
            // are not seen. ChildNode must be set before that first read, or ChildNode.Count
            // throws on null. Unpublished lessons are dropped: five children with two unpublished
            // give three entries.
            if (linfos==null)
            {
                linfos = new List<LessonInfo>();

                for (int i = 0; i < ChildNode.Count; i++)
                {
                    LessonInfo lessonInfo = ChildNode[i].GetLessonInfo();
                    if (lessonInfo.Published)
                    {
                        linfos.Add(lessonInfo);
                    }
                }
            }
            return linfos;
        }
    }

    public bool Published;
	public bool Free;
	public bool LastNode;
	public JsonData ChildNode;

	public bool IsValid;
    public int ID => Id;

    public string NAME => Name;

    public bool FREE => Free;

    public int Sort = -1;

	public int BookId = -1;
	public string Name = string.Empty;
	public string Description = string.Empty;
	public int ParentId = -1;
	public int ComplexLevel = -1;
	public string Code = string.Empty;
	public string BookModels = string.Empty;
	public int Id = -1;
   
}
