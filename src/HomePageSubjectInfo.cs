/*
 * Extends the subject record with an image URL, book and node counts, and a book list that starts
 * empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class HomePageSubjectInfo : CSubjectInfo
{
    public string m_SubjectImageUrl = string.Empty;
    public int CountBook;
    public int CountBookNode;
    public List<BookInfo> BookInfoList = new List<BookInfo>();
}
