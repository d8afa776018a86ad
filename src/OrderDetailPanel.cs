/*
 * Shows one order's details. Init binds the child components and wires the return and pay buttons.
 * OnEnter hides the top and bottom sections and asks PostMgr for the order whose id is in
 * CUserInfoManager.instance.m_OrderInfo. The reply goes to ResoverDetailOrder, which converts it
 * to an OrderInfo and calls Init(OrderInfo). That method reshows the sections, fills the texts by
 * order state, resizes the content and, for unpaid orders, starts a fifteen-minute countdown. Both
 * button handlers read the OrderInfo kept from that reply.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using LitJson;

public class OrderDetailPanel : BasePanel
{
    Button m_Btn_retrunOrder;
    Image m_Img_icon;
    Text m_Txt_Des1;
    Text m_Txt_Des2;

    Text m_Txt_Price;
    Text m_Txt_Number;
    Text m_Txt_BookDes;
    Text m_Txt_BookName;
    Text m_Txt_PayWayDes;
    Text m_Txt_PayWay;
    Text m_Txt_PayDateDes;
    Text m_Txt_PayDate1;
    Text m_Txt_PayDate2;

    Text m_Txt_RemainTimeDes;
    Text m_Txt_RemainTime;

    Button m_Btn_Pay;
    Text m_Txt_Pay;
    public RectTransform m_Content;
    public RectTransform m_Top;
    public RectTransform m_Bottom;
    /// <summary>
    /// Picked by order state in SetOrderInfo: 0 for completed, 1 for awaiting payment and 2 for
    /// cancelled, so at least three sprites are needed.
    /// </summary>
    public Sprite[] iconSprites;
    /// <summary>
    /// Null until a detail reply arrives; both button handlers read it.
    /// </summary>
    OrderInfo orderInfo = null;

    /// <summary>
    /// Each lookup casts a DetailOrderRef value to int and passes it as the index to
    /// GetBindComponent, so each enum value has to name the matching bound component.
    /// </summary>
    private void GetBindComponents(GameObject go)
    {
        ComponentAutoBindTool tools = go.GetComponent<ComponentAutoBindTool>();
        m_Btn_retrunOrder = tools.GetBindComponent<Button>((int)DetailOrderRef.returnOrderBtn);
        m_Img_icon = tools.GetBindComponent<Image>((int)DetailOrderRef.orderIcon);
        m_Txt_Des1 = tools.GetBindComponent<Text>((int)DetailOrderRef.orderDesTxt1);
        m_Txt_Des2 = tools.GetBindComponent<Text>((int)DetailOrderRef.orderDesTxt2);

        m_Txt_Price = tools.GetBindComponent<Text>((int)DetailOrderRef.orderPriceNum);
        m_Txt_Number = tools.GetBindComponent<Text>((int)DetailOrderRef.orderNumber);
        m_Txt_BookDes = tools.GetBindComponent<Text>((int)DetailOrderRef.orderBookDes);
        m_Txt_BookName = tools.GetBindComponent<Text>((int)DetailOrderRef.orderBookName);
        m_Txt_PayWayDes = tools.GetBindComponent<Text>((int)DetailOrderRef.orderPayWayDes);
        m_Txt_PayWay = tools.GetBindComponent<Text>((int)DetailOrderRef.orderPayWay);
        m_Txt_PayDateDes = tools.GetBindComponent<Text>((int)DetailOrderRef.orderPayDateDes);
        m_Txt_PayDate1 = tools.GetBindComponent<Text>((int)DetailOrderRef.orderPayDate1);
        m_Txt_PayDate2 = tools.GetBindComponent<Text>((int)DetailOrderRef.orderPayDate2);
        m_Txt_RemainTimeDes = tools.GetBindComponent<Text>((int)DetailOrderRef.orderRemainTimeDes);
        m_Txt_RemainTime = tools.GetBindComponent<Text>((int)DetailOrderRef.orderRemainTime);
        m_Btn_Pay = tools.GetBindComponent<Button>((int)DetailOrderRef.Pay_Btn);
        m_Txt_Pay = tools.GetBindComponent<Text>((int)DetailOrderRef.payText);
    }

    public override void Init()
    {
        // Components are bound before RegisterUIEvents because the listeners are attached to the
        // bound buttons.
        GetBindComponents(gameObject);
        RegisterUIEvents();
        m_Txt_RemainTime.text = "";
    }

    private void RegisterUIEvents()
    {
        m_Btn_retrunOrder.onClick.AddListener(() =>
        {
            // Returns to the order list and raises event 606 with the matching tab: 2 for
            // completed, 1 for awaiting payment and 3 for cancelled. Refunding and refund-finished
            // orders do nothing.
            switch (orderInfo.m_OderState)
            {
                case eOrderState.eSuccess:
                    MonoSingleton<UIMgr>.GetInst().PushPanel("OrderPanel", true);
                    EventMgr.GetInst().EventTrigger<int>(606,2);
                    break;
                case eOrderState.eWait:
                    MonoSingleton<UIMgr>.GetInst().PushPanel("OrderPanel", true);
                    EventMgr.GetInst().EventTrigger<int>(606, 1);
                    break;
                case eOrderState.eCancel:
                    MonoSingleton<UIMgr>.GetInst().PushPanel("OrderPanel", true);
                    EventMgr.GetInst().EventTrigger<int>(606,3);
                    break;
                case eOrderState.eRefunding:
                case eOrderState.eRefudFnish:
                    break;
            }
        });

     m_Btn_Pay.onClick.AddListener(() =>
        {
            switch (orderInfo.m_OderState)
            {
                case eOrderState.eWait:
                    // Only an awaiting-payment order with an id goes on. The shared book list is
                    // cleared and refilled from this order's books, then the count, price and id
                    // are copied into the shared m_OrderInfo before the pay panel opens on the mid
                    // layer. Example: three books give StrBookOrderNum "3".
                    if (!string.IsNullOrEmpty(orderInfo.m_OrderID))
                    {
                        CUserInfoManager.instance.m_DicBookInfo.Clear();
                        for (int i = 0; i < orderInfo.m_OrderBookList.Count; i++)
                        {
                            CUserInfoManager.instance.m_DicBookInfo.Add(new ShopBookItem(orderInfo.m_OrderBookList[i].m_GetegoryName, orderInfo.m_OrderBookList[i].m_GetegoryName, "", orderInfo.m_OrderBookList[i].m_GetegoryName));
                        }
                        CUserInfoManager.instance.m_OrderInfo.StrBookOrderNum = orderInfo.m_OrderBookList.Count.ToString();
                        CUserInfoManager.instance.m_OrderInfo.m_OrderPrice = orderInfo.m_OrderPrice;
                        CUserInfoManager.instance.m_OrderInfo.m_OrderID = orderInfo.m_OrderID;
                        CUserInfoManager.instance.isOrderEnterPay = true;
                        MonoSingleton<UIMgr>.GetInst().OpenTopOrMidUI(PanelPlantformName.PayBatchPanelStr, UILAYER.MID);
                    }
                    break;
            }
        });
    }

    public override void OnEnter()
    {
        // The sections stay hidden until the reply reaches Init(OrderInfo), which shows them
        // again.
        m_Top.gameObject.SetActive(false);
        m_Bottom.gameObject.SetActive(false);
        base.OnEnter();
        Singleton<PostMgr>.GetInst().GetOrderDetail(CUserInfoManager.instance.m_OrderInfo.m_OrderID, ResoverDetailOrder);
    }

    private void ResoverDetailOrder(JsonData json)
    {
        // A code other than 0 logs an error and leaves the sections hidden; a non-numeric code
        // makes int.Parse throw.
        if (int.Parse(json["code"].ToString()) != 0)
        {
            Debug.LogError("ResolverAllOrder Error!");
            return;
        }
        OrderInfo info = json["data"].GetAllOrderInfo();
        Init(info);
    }

    public void Init(OrderInfo info)
    {
        m_Top.gameObject.SetActive(true); m_Bottom.gameObject.SetActive(true);
        orderInfo = info;
        SetOrderInfo(orderInfo.m_OderState);
        m_Txt_Price.text = orderInfo.m_OrderPrice.ToPriceStr();
        m_Txt_Number.text = "订单号：" + orderInfo.m_OrderNo;
        int count = orderInfo.m_OrderBookList.Count;
        string strBook = "";
        for (int i = 0; i < count; i++)
        {
            // Each book's content is followed by a newline, so books "A" and "B" give "A\nB\n".
            strBook = strBook + orderInfo.m_OrderBookList[i].m_BookContent + "\n";
        }
        m_Txt_BookName.text = strBook;
        // Pay type "0" shows the WeChat Pay label, and any other value shows the Alipay label.
        m_Txt_PayWay.text = orderInfo.m_PayType.CompareTo("0") == 0 ? "微信支付" : "支付宝支付";
        StartCoroutine(SetLayout());
        ShowTime();
    }
    /// <summary>
    /// States other than these three, such as refunding, leave the icon empty and the four
    /// description texts blank. They also keep the remaining-time label and the pay button as they
    /// were.
    /// </summary>
    private void SetOrderInfo(eOrderState state)
    {
        Sprite m_Sprite = null;
        string m_Des1 = "";
        string m_Des2 = "";
        string m_PayDateDes = "";
        string m_PayOrderDes = "";
        switch (state)
        {
            case eOrderState.eSuccess:
                m_Sprite = iconSprites[0];
                m_Des1 = "订单已完成";
                m_Des2 = "您已成功支付了该订单";
                m_PayDateDes = "支付日期";
                SetPayDate(m_Txt_PayDate1, m_Txt_PayDate2, orderInfo.m_PayDate);
                m_Txt_RemainTimeDes.gameObject.SetActive(false);
                m_Btn_Pay.gameObject.SetActive(false);
                break;
            case eOrderState.eWait:
                m_Sprite = iconSprites[1];
                m_Des1 = "订单待支付";
                m_Des2 = "您已成功下单，请前往支付";
                m_PayDateDes = "下单时间";
                m_PayOrderDes = "前往支付";
                SetPayDate(m_Txt_PayDate1, m_Txt_PayDate2, orderInfo.m_OrderDate);
                m_Txt_RemainTimeDes.gameObject.SetActive(true);
                // The raw order date is shown here; ShowTimeText replaces it with the countdown
                // when it runs.
                m_Txt_RemainTime.text = orderInfo.m_OrderDate+"";

                m_Btn_Pay.gameObject.SetActive(true);
                break;
            case eOrderState.eCancel:
                m_Sprite = iconSprites[2];
                m_Des1 = "订单已取消";
                m_Des2 = "您取消了该笔订单";
                m_PayDateDes = "下单时间";
                m_PayOrderDes = "重新下单";
                SetPayDate(m_Txt_PayDate1, m_Txt_PayDate2, orderInfo.m_OrderDate);
                m_Txt_RemainTimeDes.gameObject.SetActive(false);
                m_Btn_Pay.gameObject.SetActive(false);
                break;
        }
        m_Img_icon.sprite = m_Sprite;
        m_Txt_Des1.text = m_Des1;
        m_Txt_Des2.text = m_Des2;
        m_Txt_PayDateDes.text = m_PayDateDes;
        m_Txt_Pay.text = m_PayOrderDes;
    }
    /// <summary>
    /// Expects a date and a time separated by one space, as in "yyyy-MM-dd HH:mm:ss". The date part
    /// gets '/' in place of '-' and the time part is used as is; any other shape logs an error and
    /// leaves both texts unchanged.
    /// </summary>
    private void SetPayDate(Text text1, Text text2, string strPayDate)
    {
        string[] strDateList = strPayDate.Split(' ');
        if (strDateList != null && strDateList.Length == 2)
        {
            text1.text = strDateList[0].Replace('-', '/');
            text2.text = strDateList[1];
        }
        else
        {
            Debug.LogError("Order PayDate Error!");
        }
    }

    IEnumerator SetLayout()
    {    
        // The book-name text is rebuilt first so its height reflects the new lines. After the
        // frame ends, the bottom section is rebuilt and the content height is set to top plus
        // bottom: 300 and 500 give 800, with the width kept.
        LayoutRebuilder.ForceRebuildLayoutImmediate(m_Txt_BookName.rectTransform);
        yield return new WaitForEndOfFrame();
        LayoutRebuilder.ForceRebuildLayoutImmediate(m_Bottom);
        Vector2 size = m_Content.sizeDelta;
        size.y = m_Top.sizeDelta.y + m_Bottom.sizeDelta.y;
        m_Content.sizeDelta = size;
    }

    private void OnDestroy()
    {
        orderInfo = null;
    }

    private void ShowTime()
    {
        // Only orders awaiting payment get a countdown, and only when the order time already lies
        // before now; DateTime.Parse throws on a date it cannot read.
        if (orderInfo.m_OderState != eOrderState.eWait)
        {
            return;
        }

        DateTime now = DateTime.Now;
        DateTime payDate = DateTime.Parse(orderInfo.m_OrderDate);
        if (payDate < now)
        {
            StartCoroutine(ShowTimeText());
        }
    }

    private IEnumerator ShowTimeText()
    {
        DateTime now = DateTime.Now;
        DateTime payDate = DateTime.Parse(orderInfo.m_OrderDate);
        // The remaining time is 15 minutes minus the time since the order, so an order placed 5
        // minutes ago shows 00:10:00.
        string stringDate = "00:15:00"; //15 minute
        TimeSpan bas = TimeSpan.Parse(stringDate);
        string timeString = (bas - (now - payDate)).ToString();
        // The loop runs while some of the 15 minutes remain.
        while ((bas - (now - payDate)) > TimeSpan.Zero)
        {
            yield return new WaitForFixedUpdate();
            // The first pass shows the value in the default TimeSpan format computed above, and
            // later passes use hh:mm:ss. When the loop ends the last text stays, and if 15 minutes
            // have already passed the loop never runs.
            m_Txt_RemainTime.text = timeString;
            now = DateTime.Now;
            timeString = (bas - (now - payDate)).ToString(@"hh\:mm\:ss");
        }

    }
}
