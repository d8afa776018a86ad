/// <summary>
/// Bind indices of the payment, reminder and test panels, each counted from 0 in its own bind list.
/// </summary>
public enum CenterEnum
{
    Btn_backBtn = 0,
    Img_Titlebg = 1,
    Txt_BookNum = 2,
    Txt_Discount = 3,
    Txt_DisPrice = 4,
    Btn_change = 5,
    Txt_WillPrice = 6,
    Txt_ActualPrice = 7,
    Btn_AllBook = 8,
    Tog_alipay = 9,
    Tog_weixinpay = 10,
    Txt_Time = 11,
    Txt_ID = 12,
    Btn_pay = 13,

    Txt_title = 0,
    Txt_content = 1,
    Btn_cancel = 2,
    Btn_confirm = 3,
    Btn_confirmOnly = 4,

    Btn_showUI = 0,
}
