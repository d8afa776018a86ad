/*
 * Subject id and name, with book and knowledge counts that default to zero.
 */
using UnityEngine;

public class CSubjectInfo
{
    public int m_nSubjectID;
    public string m_strSubjectName = "";
    public int m_BookCount = 0;
    public int m_KnowledgeCount = 0;
}
