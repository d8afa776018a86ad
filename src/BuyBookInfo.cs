/*
 * Holds one book row for display: number, id, name, category, grade and dictionary names, node
 * count and timestamp; the last two are kept as strings.
 */
using UnityEngine;
using LitJson;


public class BuyBookInfo
{
    public int Number = -1;
    public int id = -1;
    public string Name = string.Empty;
    /// <summary>
    /// 类别名称
    /// </summary>
    public string CategoryName = string.Empty;

    public string GradeName = string.Empty;

    public string DictionariesName = string.Empty;

    /// <summary>
    /// 书本章节
    /// </summary>
    public string BookNodesCount = string.Empty;
    public string TimeStamp = string.Empty;
}
