/*
 * Holds one book's catalogue data on top of the inherited subject fields: identity, display and
 * price text, lock and purchase flags, its sections, and fields used when the book is a search
 * hit.
 */
using System.Collections.Generic;
using UnityEngine;

public class CBookInfo : CSubjectInfo
{
    public int m_nBookID;
    public string m_strBookName = "";
    public string m_strPublisher = "";
    public List<CSectionInfo> m_SectionInfos = new List<CSectionInfo>();
    public bool m_isLock;
    public bool m_isBuy;
    public string m_strImageUrl;
    public float m_fPercent;
    public Sprite m_Image;
    public int m_DisplayOrder;
    //书的价格
    public string m_Price;
    public string m_OriginPrice;
    //保存介绍的图片
    public List<string> m_introduceUrl;
    //用于搜索
    public bool m_isSearchTarget;
    public int m_nSearchKid;
    public string m_strSearchKidBookName = "";

    public CBookInfo() { }
    /// <summary>
    /// Sets only the subject ID, book ID, name, image URL and lock flag; every other field keeps
    /// its default.
    /// </summary>
    public CBookInfo(int sid, int bid, string bname, string spriteUrl, bool islock)
    {
        m_nSubjectID = sid;
        m_nBookID = bid;
        m_strBookName = bname;
        m_isLock = islock;
        m_strImageUrl = spriteUrl;
    }
}
