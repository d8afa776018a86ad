using System.Collections.Generic;

/// <summary>
/// One order as parsed from the server. Prices and dates are kept as strings.
/// </summary>
public class OrderInfo
{
    public string StrBookOrderNum { get; set; }
    public string m_OrderID = string.Empty;
    public List<int> m_StrShopCarID = new List<int>();//心购物车ID号
    /// <summary>
    /// 课本订单号
    /// </summary>
    public string m_OrderNo = string.Empty;
    /// <summary>
    /// 课本订单总价格(字符串形式)
    /// </summary>
    public string m_OrderPrice = string.Empty;
    /// <summary>
    /// 订单内容
    /// </summary>
    public string m_OrderContent = string.Empty;
    /// <summary>
    /// 课本名称(字符串形式多书籍以“-”分割)
    /// </summary>
    public string m_OrderShopName = string.Empty;
    /// <summary>
    /// 多书籍简称也是以“-”分割
    /// </summary>
    public string m_OrderShopCe = string.Empty;
    /// <summary>
    /// 多本书籍以“-”分割
    /// </summary>
    public string m_StrVendor = string.Empty;
    /// <summary>
    /// 已支付的总价
    /// </summary>
    public string m_OrderPayPrice = string.Empty;
    /// <summary>
    /// 图片URL
    /// </summary>
    public string m_StrImageUrl = string.Empty;
    /// <summary>
    /// 支付方式0:支付宝;1:银联;2:微信
    /// </summary>
    public string m_PayType = string.Empty;

    /// <summary>
    /// 订单状态refund_status: 0未付款,1付款成功,2付款过期
    /// </summary>
    public eOrderState m_OderState;
    /// <summary>
    /// 下单时间
    /// </summary>
    public string m_OrderDate = string.Empty;
    /// <summary>
    /// 支付日期
    /// </summary>
    public string m_PayDate = string.Empty;
    /// <summary>
    /// Individual books; OrderItem makes one row for each entry.
    /// </summary>
    public List<OrderBookInfo> m_OrderBookList = new List<OrderBookInfo>();
}

/// <summary>
/// A single book line inside an order.
/// </summary>
public class OrderBookInfo
{
    public string m_GetegoryName;
    public string m_BookContent;
    public string m_BookPrice;
    public int m_BookId;
}
