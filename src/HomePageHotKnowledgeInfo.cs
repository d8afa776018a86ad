/*
 * One hot knowledge item for the home page: id, name, grade, semester, user count, free flag and
 * its book.
 */
using UnityEngine;

public class HomePageHotKnowledgeInfo
{
    public int m_KnowledgeId;
    public string m_KnowledgeName;
    public int m_GradeId;
    public string m_GradeName;
    public string m_SemesterName;
    public int m_UserCount;
    public bool m_Free;
    public string m_CategoryName;
    public int m_BookId;
}
