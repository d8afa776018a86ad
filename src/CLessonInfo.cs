/*
 * Holds one lesson's ID, names, read and lock state (locked by default) and the knowledge points
 * it contains.
 */
using System.Collections.Generic;

public class CLessonInfo
{
    public int m_nLessonId;
    public string m_strLessonName = "";
    public string m_strTipsName = "";
    public bool m_IsLock = true;
    /// <summary>
    /// 知识点ID
    /// </summary>
    public List<CKnowledgeInfo> m_KnowledgeInfos = new List<CKnowledgeInfo>();

    public bool m_IsRead;
    public float m_PriceRanges;
}
