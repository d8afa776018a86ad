using UnityEngine;
using UnityEngine.Networking;
using LitJson;

/// <summary>
/// Book entry for the shop and the payment list. It is a value type, so copies do not share edits.
/// </summary>
public struct ShopBookItem
{
    /// <summary>
    /// 书籍的名字
    /// </summary>
    public string bookName;
    /// <summary>
    /// 书籍的简称
    /// </summary>
    public string bookCe;
    /// <summary>
    /// 书籍图片的URL
    /// </summary>
    public string bookUrl;
    /// <summary>
    /// 用做下载的描述信息
    /// </summary>
    public string bookDescr;
    public ShopBookItem(string _bname, string _bce, string _burl, string _bdescr)
    {
        bookName = _bname;
        bookCe = _bce;
        bookUrl = _burl;
        bookDescr = _bdescr;
    }
}
