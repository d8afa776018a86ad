/*
 * Lesson node exposed through IDataInterface. It keeps its child nodes as raw JsonData until
 * KInfos is first read, and that read turns them into the published KnowledgePointInfo entries.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

[System.Serializable]
public class LessonInfo: IDataInterface
{
    [SerializeField]
    private List<KnowledgePointInfo> kinfos;

    public List<KnowledgePointInfo> KInfos
    {
        get
        {
            // The list is built once and then cached, so later edits to ChildNode are ignored.
            // ChildNode must already be set, or ChildNode.Count throws on null. Each child is
            // converted with GetKnowledgePointInfo, and unpublished points are skipped.
            if (kinfos == null)
            {
                kinfos = new List<KnowledgePointInfo>();

                for (int i = 0; i < ChildNode.Count; i++)
                {
                    KnowledgePointInfo kpointInfo = ChildNode[i].GetKnowledgePointInfo();
                    if (kpointInfo.Published)
                    {
                        kinfos.Add(kpointInfo);
                    }
                }
            }
            return kinfos;
        }
    }

    public bool Published;
	public bool Free;
	public bool LastNode;
	public bool IsValid;
	public int BookId = -1;
	public string Name = string.Empty;
	public string Description = string.Empty;
	public int ParentId = -1;
	public int ComplexLevel = -1;
	/// <summary>
	/// Here Code is an int, while ChapterInfo keeps its Code as a string.
	/// </summary>
	public int Code = -1;
	public int Sort = -1;

	public JsonData ChildNode;
	public string BookModels = string.Empty;
	public int Id = -1;
    public int ID => Id;

    public string NAME => Name;

    public bool FREE => Free;
}
