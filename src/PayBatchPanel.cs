/*
 * Runs the batch payment screen for an order. Start binds the UI parts, sizes the scroll area,
 * fills the account, price and book-count text, fetches a display date and wires the buttons.
 * Paying either reuses an existing order ID or first submits the cart (or the current book) to
 * create one, then requests a pay string that is handed to the Android activity. The result comes
 * back as a string through the event registered in Init and removed in OnDestroy. On the accepted
 * status the order detail is checked, and each mismatch arms a five-second countdown that Update
 * turns into another check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class PayBatchPanel : BasePanel
{
    private Button m_Btn_backBtn;
    private Image m_Img_Titlebg;
    private Text m_Txt_BookNum;
    private Text m_Txt_Discount;
    private Text m_Txt_DisPrice;
    private Button m_Btn_change;
    private Text m_Txt_WillPrice;
    private Text m_Txt_ActualPrice;
    private Button m_Btn_AllBook;
    private Toggle m_Tog_alipay;
    private Toggle m_Tog_weixinpay;
    private Text m_Txt_Time;
    private Text m_Txt_ID;
    private Button m_Btn_pay;

    public Image allBook;
    public Scrollbar scrollbarValue;
    /// <summary>
    /// Fade controller for the full book list, fetched from allBook in Init; ShowAllBook depends on
    /// it being set before the list button is clicked.
    /// </summary>
    private CanvasGroup canvasGroup;
    /// <summary>
    /// Pay type chosen in OnClickAndroidPay; ToPay reads the toggles again rather than this field.
    /// </summary>
    private string payType;
    /// <summary>
    /// Order data taken from CUserInfoManager in RegisterUIEvents; ResolverSubmitOrderJson writes
    /// each new order ID both here and to the shared order info.
    /// </summary>
    private OrderInfo orderInfo;
    public RectTransform rect_Viewport;
    public RectTransform rect_MID;
    public GameObject CouponGo;
    public GameObject PayTypeGo;
    
    /// <summary>
    /// Seconds left before the next order-state query; zero or below means no query is pending, and
    /// ResolverOrderStateJson sets it to 5 on a mismatch.
    /// </summary>
    float checkOrderStateInterval;

    /// <summary>
    /// 获取面板绑定的物体
    /// </summary>
    /// <param name="go"></param>
    private void GetBindComponents(GameObject go)
    {
        ComponentAutoBindTool tool = go.GetComponent<ComponentAutoBindTool>();
        m_Btn_backBtn = tool.GetBindComponent<Button>((int) CenterEnum.Btn_backBtn);
        m_Img_Titlebg = tool.GetBindComponent<Image>((int) CenterEnum.Img_Titlebg);
        m_Txt_BookNum = tool.GetBindComponent<Text>((int) CenterEnum.Txt_BookNum);
        m_Txt_Discount = tool.GetBindComponent<Text>((int) CenterEnum.Txt_Discount);
        m_Txt_DisPrice = tool.GetBindComponent<Text>((int) CenterEnum.Txt_DisPrice);
        m_Btn_change = tool.GetBindComponent<Button>((int) CenterEnum.Btn_change);
        m_Txt_WillPrice = tool.GetBindComponent<Text>((int) CenterEnum.Txt_WillPrice);
        m_Txt_ActualPrice = tool.GetBindComponent<Text>((int) CenterEnum.Txt_ActualPrice);
        m_Btn_AllBook = tool.GetBindComponent<Button>((int) CenterEnum.Btn_AllBook);
        m_Tog_alipay = tool.GetBindComponent<Toggle>((int) CenterEnum.Tog_alipay);
        m_Tog_weixinpay = tool.GetBindComponent<Toggle>((int) CenterEnum.Tog_weixinpay);
        m_Txt_Time = tool.GetBindComponent<Text>((int) CenterEnum.Txt_Time);
        m_Txt_ID = tool.GetBindComponent<Text>((int) CenterEnum.Txt_ID);
        m_Btn_pay = tool.GetBindComponent<Button>((int) CenterEnum.Btn_pay);
    }

    /// <summary>
    /// 初始化面板
    /// </summary>
    public override void Init()
    {
        // Looked up only once, so repeated Init calls keep the first CanvasGroup found.
        if (canvasGroup == null)
        {
            canvasGroup = allBook.GetComponent<CanvasGroup>();
        }

        // Pay results arrive through this event, and the panel listens from Init until OnDestroy
        // removes the listener.
        Singleton<EventMgr>.GetInst().AddEventListener<string>(EventTypeEnum.AlipayASOnResponse.GetHashCode(), AlipayASOnResponse);
    }

    private void Start()
    {
        // Binding must come first because RegisterUIEvents reads the bound buttons and texts.
        GetBindComponents(gameObject);
        RegisterUIEvents();
    }

    void Update()
    {
        // The countdown runs only while it is armed. The frame that crosses zero sends one query,
        // and later frames skip it because the value is no longer positive, so each arming gives
        // exactly one request.
        if (checkOrderStateInterval > 0.0f)
        {
            checkOrderStateInterval -= Time.deltaTime;

            if (checkOrderStateInterval <= 0.0f)
            {
                //请求订单状态
                Singleton<PostMgr>.GetInst().GetPaymentOrderDetail(CUserInfoManager.instance.m_OrderInfo.m_OrderID, ResolverOrderStateJson);
            }
        }
    }


    public override void OnEnter()
    {
        base.OnEnter();
    }


    /// <summary>
    /// 注册UI事件
    /// </summary>
    private void RegisterUIEvents()
    {
        RectTransform rect_thisPanel = gameObject.GetComponent<RectTransform>();

        RectTransform rect_MID = this.rect_MID;
        RectTransform rect_Viewport = this.rect_Viewport;
        // Width is fixed at 1020; height is the panel height less the pay button height and a
        // 600-unit margin, e.g. a 1920-high panel with a 150-high button gives 1170. The viewport
        // and the content get the same size.
        Vector2 deltaSize = new Vector2(1020, rect_thisPanel.rect.height - m_Btn_pay.GetComponent<RectTransform>().rect.height - 600);
        rect_Viewport.sizeDelta = deltaSize;
        rect_MID.sizeDelta = deltaSize;

        orderInfo = CUserInfoManager.instance.m_OrderInfo;

        // Fills m_Txt_Time asynchronously, so the date appears only once the request finishes.
        StartCoroutine("StartTime");
        m_Txt_ID.text = CUserInfoManager.instance.m_UserInfo.StrPhoneNumber;
        // Both price lines show the same order price; no discount is applied here.
        m_Txt_WillPrice.text = string.Format(">>应付价格:¥{0}", orderInfo.m_OrderPrice);
        m_Txt_ActualPrice.text = string.Format(">>实际价格:¥{0}", orderInfo.m_OrderPrice);
        m_Txt_BookNum.text = "课本数量：" + orderInfo.StrBookOrderNum;

        // Slides the panel to local x -1125 over 0.1 s and closes it from the MID layer only when
        // the tween completes.
        m_Btn_backBtn.onClick.AddListener(() => { thisRect.DOLocalMoveX(-1125f, 0.1f).OnComplete(() => { MonoSingleton<UIMgr>.GetInst().CloseTopOrMidUI(PanelPlantformName.PayBatchPanelStr, UILAYER.MID); }); });
        m_Btn_change.onClick.AddListener(null);
        m_Btn_AllBook.onClick.AddListener(() =>
        {
            ShowAllBook();
            // Resets the scrollbar 0.09 s after the toggle, once the list has been activated,
            // rather than in the same frame.
            this.Invoke("InitAlignment", 0.09f);
        });
        m_Btn_pay.onClick.AddListener(OnClickAndroidPay);

    }

    /// <summary>
    /// 展示全部课本
    /// </summary>
    private void ShowAllBook()
    {
        // Showing fades the list in from alpha 0 to 1 over one second and flips the arrow button;
        // hiding resets the arrow and deactivates the list with no fade.
        if (!allBook.gameObject.activeSelf)
        {
            allBook.gameObject.SetActive(true);
            canvasGroup.alpha = 0;
            canvasGroup.blocksRaycasts = true;
            canvasGroup.DOFade(1, 1);
            m_Btn_AllBook.GetComponent<RectTransform>().rotation = new Quaternion(0, 0, 180, 0);
        }
        else
        {
            m_Btn_AllBook.GetComponent<RectTransform>().rotation = new Quaternion(0, 0, 0, 0);
            allBook.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 初始化位置对齐
    /// </summary>
    private void InitAlignment()
    {
        scrollbarValue.value = 1;
    }

    /// <summary>
    /// 获取选择的支付方式
    /// </summary>
    /// <returns></returns>
    private string GetPayType()
    {
        // Alipay is checked first, so it wins if both toggles are on; with neither on, the empty
        // result makes OnClickAndroidPay stop with a tip.
        string str = "";
        if (m_Tog_alipay.isOn)
            str = "1";
        else if (m_Tog_weixinpay.isOn)
            str = "0";
        return str;
    }

    /// <summary>
    /// 安卓点击支付
    /// </summary>
    void OnClickAndroidPay()
    {
        // When the order already exists, only the pay type is checked and payment is requested for
        // the current order ID; otherwise an order is created first and payment follows in
        // ResolverSubmitOrderJson.
        if (CUserInfoManager.instance.isOrderEnterPay)
        {
            payType = GetPayType();

            if (string.IsNullOrEmpty(payType))
            {
                Debug.LogError("没有选择支付方式");
                MonoSingleton<CommonTips>.GetInst().ShowTips("请选择支付方式", true);
                return;
            }


            ToPay();
        }
        else
        {
            if (orderInfo.m_StrShopCarID.ToArray() == null)
            {
                Debug.LogError("购物车ID列表为空");
                MonoSingleton<CommonTips>.GetInst().ShowTips("购物车ID列表为空", true);
                return;
            }

            payType = GetPayType();

            if (string.IsNullOrEmpty(payType))
            {
                Debug.LogError("没有选择支付方式");
                MonoSingleton<CommonTips>.GetInst().ShowTips("请选择支付方式", true);
                return;
            }

            //兼容APP
            if (orderInfo.m_StrShopCarID.Count == 0)
            {
                // An empty cart means a single-book purchase, so the current book ID is sent
                // instead of cart IDs; both requests reply to ResolverSubmitOrderJson.
                Singleton<PostMgr>.GetInst().ShopBuyBooK(CUserInfoManager.instance.m_CurrBID, ResolverSubmitOrderJson);
            }
            else
            {
                Singleton<PostMgr>.GetInst().SubmitOrder(orderInfo.m_StrShopCarID.ToArray(), ResolverSubmitOrderJson);
            }
        }
    }

    private void ResolverSubmitOrderJson(JsonData json)
    {
        // The code field must parse as an integer; any nonzero value shows the server message and
        // stops before payment.
        int code = int.Parse(json.TryParse("code"));
        if (code != 0)
        {
            MonoSingleton<CommonTips>.GetInst().ShowTips(json.TryParse("message"), true);
            return;
        }

        var orderId = json.TryParse("data");
        // The new ID is stored in both places because Update, AlipayASOnResponse and
        // ResolverOrderStateJson read the shared copy, while ToPay reads the local one.
        CUserInfoManager.instance.m_OrderInfo.m_OrderID = orderId;
        orderInfo.m_OrderID = orderId;

        // A success code with empty data still blocks payment.
        if (string.IsNullOrEmpty(orderInfo.m_OrderID))
        {
            MonoSingleton<CommonTips>.GetInst().ShowTips("订单异常，无法支付", true);
            return;
        }

        ToPay();
    }


    /// <summary>
    /// Reads the toggles again at call time, so on the submit path the pay type sent is whatever is
    /// selected when the server replies.
    /// </summary>
    private void ToPay()
    {
        //安卓
        Singleton<PostMgr>.GetInst().GetPayment(orderInfo.m_OrderID, GetPayType(), ResolverPayMentJson);
    }

    private void ResolverPayMentJson(JsonData json)
    {
        // Errors are only logged: the user sees no tip and nothing is sent to the Android side.
        int code = int.Parse(json.TryParse("code"));
        if (code != 0)
        {
            Debug.Log("Pay Error:" + json.TryParse("message"));
            return;
        }

        var returnUrlStr = json.TryParse("data");

        // The data value is URL-escaped as UTF-8 before it is passed to the activity's Pay method.
        string escapedUrl = WWW.EscapeURL(((object) json["data"]).ObjToString(), Encoding.UTF8);

        // The Android host hands the pay string to the payment SDK; its result status comes back
        // through StartLoading.AlipayASOnResponse.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        jc.GetStatic<AndroidJavaObject>("currentActivity").Call("Pay", escapedUrl);
    }

    void OnDestroy()
    {
        Singleton<EventMgr>.GetInst().RemoveEventListener<string>(EventTypeEnum.AlipayASOnResponse.GetHashCode(), AlipayASOnResponse);
    }
    void AlipayASOnResponse(string resultStatus)
    {

        // Only this exact status string leads to the order check; every other value opens the
        // failure window.
        if (resultStatus == "9000")
        {
            MonoSingleton<CommonTips>.GetInst().ShowTips("支付成功：" + resultStatus, true);

            //对于纸质课本支付成功后，需要轮询检测订单状态
            Singleton<PostMgr>.GetInst().GetPaymentOrderDetail(CUserInfoManager.instance.m_OrderInfo.m_OrderID, ResolverOrderStateJson);
        }
        else
        {
            // Copies the local order ID back to the shared order info before the failure window
            // opens.
            CUserInfoManager.instance.m_OrderInfo.m_OrderID = orderInfo.m_OrderID;
            MonoSingleton<UIMgr>.GetInst().OpenTopOrMidUI("PayDefaetTipWindow", UILAYER.TOP);
        }

    }

    /// <summary>
    /// 订单状态回调
    /// </summary>
    /// <param name="json"></param>
    void ResolverOrderStateJson(JsonData json)
    {
        Debug.Log("支付返回的data结果：" + json.TryParse("data"));
        int code = int.Parse(json.TryParse("code"));
        // An error code ends the polling, because the countdown is not re-armed on this path.
        if (code != 0)
        {
            Debug.Log("Pay Error:" + json.TryParse("message"));

            MonoSingleton<CommonTips>.GetInst().ShowTips(json.TryParse("message"), true);

            return;
        }

        JsonData jsonData = json["data"];

        var orderId = jsonData.TryParse("Id");
        var statePay = jsonData.TryParse("PayState");
        var stateOrder = jsonData.TryParse("OrderState");

        // Payment counts as complete only when the returned Id equals the shared order ID and both
        // PayState and OrderState are "1". Otherwise a tip is shown and a re-check is armed for
        // five seconds later.
        if (orderId.Equals(CUserInfoManager.instance.m_OrderInfo.m_OrderID) && statePay.Equals("1") && stateOrder.Equals("1"))
        {
            MonoSingleton<UIMgr>.GetInst().OpenTopOrMidUI("PayCompleteTipWindow", UILAYER.TOP);
        }
        else
        {
            Debug.Log("Unity-->检查ID:" + orderId + "m_OrderID:" + CUserInfoManager.instance.m_OrderInfo.m_OrderID);
            MonoSingleton<CommonTips>.GetInst().ShowTips("出现异常", true);
            checkOrderStateInterval = 5.0f;
        }


    }

    /// <summary>
    /// 获取当前时间
    /// </summary>
    /// <returns></returns>
    private IEnumerator StartTime()
    {
        WWW www = new WWW("http://www.hko.gov.hk/cgi-bin/gts/time5a.pr?a=1");
        yield return www;
        // Falls back to the local clock when the response is empty, only whitespace, or contains
        // Forbidden.
        if (www.text == "" || www.text.Trim() == "" || www.text.Contains("Forbidden"))
        {
            m_Txt_Time.text = DateTime.Now.Year + "/" + DateTime.Now.Month + "/" + DateTime.Now.Day;
            Debug.Log("网络时间失败,改为获取系统时间");
        }
        else
        {
            string str = www.text.Substring(2);
            DateTime dt1 = DateTime.MinValue;

            DateTime dt_1970 = new DateTime(1970, 1, 1);
            DateTime dt_now = TimeZone.CurrentTimeZone.ToLocalTime(dt_1970);
            Debug.LogError(str);
            dt1 = dt_now.AddMilliseconds(Convert.ToDouble(str));
            str = dt1.ToString();
            // Shows year/month/day without zero padding.
            m_Txt_Time.text = dt1.Year + "/" + dt1.Month + "/" + dt1.Day;
        }
    }

    void OnClickApplePay()
    {
        if (CUserInfoManager.instance.isOrderEnterPay)
        {
            Singleton<PostMgr>.GetInst().ApplePayAgain(orderInfo.m_OrderID.ToString(),(Json) => ResolverApplePayPreheat(Json));
        }
        else
        {
            if (orderInfo.m_StrShopCarID.ToArray() == null)
            {
                Debug.LogError("购物车ID列表为空");
                MonoSingleton<CommonTips>.GetInst().ShowTips("购物车ID列表为空", true);
                return;
            }

            if (ApplePurchaseManager.instance.m_CanPay == false)
            {
                MonoSingleton<CommonTips>.GetInst().ShowTips("请等待...", true);
                return;
            }

            //避免重复提交项目
            ApplePurchaseManager.instance.m_CanPay = false;

            if (CUserInfoManager.instance.m_OrderInfo.m_StrShopCarID.Count == 0)
            {
                List<int> bids = new List<int>();

                bids.Add(CUserInfoManager.instance.m_CurrBID);

                ApplePurchaseManager.instance.m_PurchaseId = CUserInfoManager.instance.m_CurrBID;

                Singleton<PostMgr>.GetInst().ApplePayPreheat(bids, ResolverApplePayPreheat);
            }

            else
            {
                List<int> bids = new List<int>();
                bids.Add(ApplePurchaseManager.instance.m_PurchaseId);

                Singleton<PostMgr>.GetInst().ApplePayPreheat(bids, ResolverApplePayPreheat);
            }
        }
    }

    void ResolverApplePayPreheat(JsonData json)
    {
        int code = int.Parse(json.TryParse("code"));
        if (code != 0)
        {
            ApplePurchaseManager.instance.m_CanPay = true;
            MonoSingleton<CommonTips>.GetInst().ShowTips(json.TryParse("message"), true);
            return;
        }

        var customerId = json.TryParse("data");

        ApplePurchaseManager.instance.m_ApplePurchaseData = customerId;

        if (string.IsNullOrEmpty(ApplePurchaseManager.instance.m_ApplePurchaseData) == false)
        {
            ApplePurchaseManager.instance.OnPurchaseClicked(ApplePurchaseManager.instance.m_PurchaseId.ToString());
        }
    }

}
