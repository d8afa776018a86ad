/*
 * Serializable row for one book order: order id, number and state, pay state, and prices and
 * totals as ints, plus display names, node count and creation time as strings. Number, id and
 * OrderState start at -1 to mark them unset.
 */
using UnityEngine;
using LitJson;

[System.Serializable]
public class QueryBookInfo
{
    public int TotalPrice;
    public int Total;
    public int PayState;
    public int OrderId;
    public int BookId;
    public int Price;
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
    public string CreateTime = string.Empty;
    public string OrderNum = string.Empty;
    public int OrderState = -1;
}
