/// <summary>
/// Bind indices of the order detail panel.
/// </summary>
public enum DetailOrderRef
{
    returnOrderBtn,
    orderIcon,
    orderDesTxt1,
    orderDesTxt2,
    orderPriceNum,
    orderNumber,
    orderBookDes,
    orderBookName,
    orderPayWayDes,
    orderPayWay,
    orderPayDateDes,
    orderPayDate1,
    orderPayDate2,
    orderRemainTimeDes,
    orderRemainTime,
    Pay_Btn,
    payText,
}
