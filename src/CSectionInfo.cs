/*
 * Holds one section of a book: its ID, names, image URL, lock flag (locked by default) and
 * lessons.
 */
using System.Collections.Generic;

public class CSectionInfo
{
    public int m_nSectionID;
    public string m_strSectionName = "";
    public string m_strTipsSectionName = "";
    public bool m_IsLock = true;
    public string m_ImageUrl = "";

    public List<CLessonInfo> m_LessonInfos = new List<CLessonInfo>();
}
