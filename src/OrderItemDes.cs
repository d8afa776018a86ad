/*
 * Fills one footer of an order card with total price, date, state text, a pay button and a drop
 * button. OrderItem calls Init each time it binds an order, and the listeners added in Awake read
 * the stored orderInfo and orderItem at click time. The drop button calls
 * OrderItem.DropClick(IsDes1), so the serialized IsDes1 flag decides whether this footer expands
 * or collapses the card.
 */
using UnityEngine.UI;
using UnityEngine;

public class OrderItemDes : MonoBehaviour
{
    [SerializeField]
    protected bool IsDes1;
    public Text m_TotalPrice;
    public Text m_PayDate;
    public Text m_OrderState;
    public Button m_PayBtn;
    public Text m_PayBtnText;
    public Button m_DropBtn;

    OrderItem orderItem;
    OrderInfo orderInfo;
    void Awake()
    {
        m_DropBtn.onClick.AddListener(() =>
        {
            orderItem.DropClick(IsDes1);
        });
        m_PayBtn.onClick.AddListener(() =>
        {
            // Only waiting orders with a non-empty ID react; every other state does nothing on
            // click.
            switch (orderInfo.m_OderState)
            {
                case eOrderState.eWait:
                    if (!string.IsNullOrEmpty(orderInfo.m_OrderID))
                    {
                        // Refills the shared m_DicBookInfo with one entry per book, using
                        // m_GetegoryName as name, short name and descriptor, with an empty URL.
                        CUserInfoManager.instance.m_DicBookInfo.Clear();
                        for (int i = 0; i < orderInfo.m_OrderBookList.Count; i++)
                        {
                            CUserInfoManager.instance.m_DicBookInfo.Add(new ShopBookItem(orderInfo.m_OrderBookList[i].m_GetegoryName,
                                orderInfo.m_OrderBookList[i].m_GetegoryName, "", orderInfo.m_OrderBookList[i].m_GetegoryName));
                        }
                        // These fields are written onto the OrderInfo that
                        // CUserInfoManager.instance.m_OrderInfo currently holds, and
                        // isOrderEnterPay is set before the pay panel opens on the MID layer.
                        CUserInfoManager.instance.m_OrderInfo.StrBookOrderNum = orderInfo.m_OrderBookList.Count.ToString();
                        CUserInfoManager.instance.m_OrderInfo.m_OrderPrice = orderInfo.m_OrderPrice;
                        CUserInfoManager.instance.m_OrderInfo.m_OrderID = orderInfo.m_OrderID;
                        CUserInfoManager.instance.isOrderEnterPay = true;
                        MonoSingleton<UIMgr>.GetInst().OpenTopOrMidUI(PanelPlantformName.PayBatchPanelStr, UILAYER.MID);
                    }
                    break;
                default:
                    break;
            }
        });
    }
    /// <summary>
    /// Footers are reused, so the pay button and state text are turned back on before the switch
    /// hides them per state.
    /// </summary>
    public void Init(OrderInfo orderInfo, OrderItem item, string totalPrice, string payDate, eOrderState orderState, bool isShowTotalPrice, bool isDropBtnShow)
    {
        this.orderInfo = orderInfo;
        this.orderItem = item;
        this.m_TotalPrice.text = "课本总价：" + totalPrice.ToPriceStr();
        this.m_TotalPrice.enabled = isShowTotalPrice;
        this.m_PayDate.text = "下单时间 " + payDate;
        m_PayBtn.gameObject.SetActive(true);
        m_OrderState.enabled = true;
        string orderStateStr = "";
        // Waiting orders hide the state text and show the pay button. Completed orders hide the
        // button. Cancelled orders set its label but hide it too. Des1 always puts the total at
        // (220,220); Des2 uses y 180 for waiting orders and 100 otherwise. A state outside the
        // switch gets empty state text and keeps the button's previous label and the total's
        // previous position.
        switch (orderState)
        {
            case eOrderState.eWait:
                m_OrderState.enabled = false;
                m_PayBtnText.text = "去付款";
                if (IsDes1)
                {
                    m_TotalPrice.rectTransform.anchoredPosition = new Vector2(220, 220);
                }
                else
                {
                    m_TotalPrice.rectTransform.anchoredPosition = new Vector2(220, 180);
                }
                break;
            case eOrderState.eSuccess:
                orderStateStr = "订单已经完成";
                m_PayBtn.gameObject.SetActive(false);
                if (IsDes1)
                {
                    m_TotalPrice.rectTransform.anchoredPosition = new Vector2(220, 220);
                }
                else
                {
                    m_TotalPrice.rectTransform.anchoredPosition = new Vector2(220, 100);
                }
                break;
            case eOrderState.eCancel:
                orderStateStr = "订单已取消";
                m_PayBtnText.text = "重新付款";
                m_PayBtn.gameObject.SetActive(false);
                if (IsDes1)
                {
                    m_TotalPrice.rectTransform.anchoredPosition = new Vector2(220, 220);
                }
                else
                {
                    m_TotalPrice.rectTransform.anchoredPosition = new Vector2(220, 100);
                }
                break;
        }
        m_OrderState.text = orderStateStr;
        m_DropBtn.gameObject.SetActive(isDropBtnShow);
    }
}
