/*
 * One search result row: a knowledge item, its book, grade and semester names, and a free flag.
 */
using UnityEngine;

public class CSearchInfo
{
    public int m_KId;
    public string m_KName;
    public int m_BookId;
    public string m_CategoryName;
    public string m_GradeName;
    public string m_SemesterName;
    public bool m_Free;
}
