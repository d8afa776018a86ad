/*
 * Runs the textbook cart panel. Init binds seven UI parts by slot index, subscribes to three
 * EventMgr events that update the total price, the empty-cart view and the checkout count, and
 * sizes the scroll view by screen aspect; OnDestroy removes the same three listeners. The
 * select-all toggle and the pay, delete and go-to-class buttons work through ShopCarController.
 * ShopCarItem holds one cart row's book data and its selection state.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class BookBagPanel : BasePanel
{
    private RectTransform m_Rect_ScrollView;
    private Toggle m_Tog_All;
    private Text m_Txt_TotalPrice;
    public Text txt_BookNum;
    private Button m_Btn_Pay;
    private Button m_Btn_Delete;
    private RectTransform m_Rect_Nodata;
    private Button m_Btn_GoClass;
    public ShopCarController controller;
    public GameObject AllPayGo;

    /// <summary>
    /// Each index picks the component bound at that slot of the object's ComponentAutoBindTool, so
    /// the slot order there and these indices must agree.
    /// </summary>
    private void GetBindComponents(GameObject go)
    {
        ComponentAutoBindTool tools = go.GetComponent<ComponentAutoBindTool>();

        m_Rect_ScrollView = tools.GetBindComponent<RectTransform>(0);
        m_Tog_All = tools.GetBindComponent<Toggle>(1);
        m_Txt_TotalPrice = tools.GetBindComponent<Text>(2);
        m_Btn_Pay = tools.GetBindComponent<Button>(3);
        m_Btn_Delete = tools.GetBindComponent<Button>(4);
        m_Rect_Nodata = tools.GetBindComponent<RectTransform>(5);
        m_Btn_GoClass = tools.GetBindComponent<Button>(6);
    }

    public override void Init()
    {
        GetBindComponents(this.gameObject);
        Singleton<EventMgr>.GetInst().AddEventListener<float>(EventTypes.EVENT_UPDATE_BOOK_TOTAL_PRICE,
            UpdateTotalPrice);
        Singleton<EventMgr>.GetInst()
            .AddEventListener<bool>(EventTypes.EVENT_UPDATE_BOOK_NODATA_GO, SetActiveNoDataGo);
        Singleton<EventMgr>.GetInst().AddEventListener<int>(EventTypes.EVENT_UPDATE_BOOK_BUTTON_TEXT, UpdateToBookNum);

        RegisterUIEvents();

        // The float cast keeps the ratio from being integer-divided to 0. For example, 1080x1920
        // gives 0.5625 and a height of 1200, and 1080x2160 gives 0.5 and a height of 1600. Below
        // 0.5 the prefab height is kept.
        if (Screen.width / (float) Screen.height >= 0.56)
        {
            m_Rect_ScrollView.sizeDelta = new Vector2(m_Rect_ScrollView.sizeDelta.x, 1200f);
        }

        if (Screen.width / (float) Screen.height >= 0.5 && Screen.width / (float) Screen.height < 0.56)
        {
            m_Rect_ScrollView.sizeDelta = new Vector2(m_Rect_ScrollView.sizeDelta.x, 1600f);
        }
    }

    private void RegisterUIEvents()
    {
        // The controller gets every change; only when the toggle turns on are both texts refreshed
        // here from its totals.
        m_Tog_All.onValueChanged.AddListener((bool value) =>
        {
            controller.TogClickUpdateList(value);
            if (value)
            {
                m_Txt_TotalPrice.text = string.Format("课本总价 ¥ :<color=red>{0}</color>元", controller.GetTotalPrice());
                txt_BookNum.text = string.Format("去结算（{0}）", controller.GetBookNum());
            };

        });

        m_Btn_Pay.onClick.AddListener(() =>
        {
            controller.GetAllShopCarIDAndBook();
            int num;
            // The count is read right after the controller call; an unparsable or non-positive
            // value shows the tip instead of opening the batch pay panel.
            int.TryParse(CUserInfoManager.instance.m_OrderInfo.StrBookOrderNum, out num);

            if (num > 0)
            {
                CUserInfoManager.instance.isOrderEnterPay = false;
                MonoSingleton<UIMgr>.GetInst().OpenTopOrMidUI(PanelPlantformName.PayBatchPanelStr, UILAYER.MID);
            }
            else
                MonoSingleton<CommonTips>.GetInst().ShowTips("请选择课本再购买！", true);


        });
        m_Btn_GoClass.onClick.AddListener(() =>
        {
            Singleton<EventMgr>.GetInst().EventTrigger<int>(EventTypes.EVENT_ON_UINPC_CLIKC, 0);
            MonoSingleton<UIMgr>.GetInst().PushPanel(PanelPlantformName.HomePanelStr);
        });
        m_Btn_Delete.onClick.AddListener(() =>
        {
            List<int> deleteBookCartIDs = controller.GetDeleteList();
            if (deleteBookCartIDs.Count == 0)
            {
                MonoSingleton<CommonTips>.GetInst().ShowTips("您还没有选择课本！", true);
            }
            else
            {
                // The button stays off while the request is pending and comes back whatever the
                // result; a success reloads the cart through the controller.
                m_Btn_Delete.interactable = false;
                Singleton<PostMgr>.GetInst().DeleteCart(deleteBookCartIDs, delegate(JsonData data)
                {
                    int code;
                    int.TryParse(data.TryParse("code"), out code);
                    if (code != 0)
                    {
                        MonoSingleton<CommonTips>.GetInst().ShowTips("您还没有选择课本！", true);
                    }
                    else
                    {
                        MonoSingleton<CommonTips>.GetInst().ShowTips("删除成功", true);
                        controller.InitShopCarController();
                    }
                    m_Btn_Delete.interactable = true;
                });
            }
        });

    }

    private void SetActiveNoDataGo(bool value)
    {
        m_Rect_Nodata.gameObject.SetActive(value);
    }

    private void UpdateTotalPrice(float t)
    {
        // A total of 0 clears the text; for example, 35.5 shows as 课本总价 ¥
        // :<color=red>35.5</color>元.
        m_Txt_TotalPrice.text = t == 0 ? string.Empty : m_Txt_TotalPrice.text = string.Format("课本总价 ¥ :<color=red>{0}</color>元", t);
    }
    //刷新去结算的数量
    private void UpdateToBookNum(int i)
    {
        // For example, 0 shows 去结算 and 3 shows 去结算（3）.
        txt_BookNum.text = i == 0 ? string.Format("去结算") : txt_BookNum.text = string.Format("去结算（{0}）", i);
    }

    public override void OnEnter()
    {
        base.OnEnter();
        controller.InitShopCarController();
        // Toggle.isOn raises onValueChanged when the value changes, so a panel left with
        // select-all on also passes false to the controller here.
        m_Tog_All.isOn = false;
        m_Txt_TotalPrice.text = string.Empty;

    }

    /// <summary>
    /// Each removal must use the same event type and method that Init registered.
    /// </summary>
    void OnDestroy()
    {
        Singleton<EventMgr>.GetInst().RemoveEventListener<float>(EventTypes.EVENT_UPDATE_BOOK_TOTAL_PRICE,
            UpdateTotalPrice);
        Singleton<EventMgr>.GetInst()
            .RemoveEventListener<bool>(EventTypes.EVENT_UPDATE_BOOK_NODATA_GO, SetActiveNoDataGo);
        Singleton<EventMgr>.GetInst().RemoveEventListener<int>(EventTypes.EVENT_UPDATE_BOOK_BUTTON_TEXT, UpdateToBookNum);
    }


}

/// <summary>
/// As a struct, a copy read from a collection must be stored back for a change to isOn to last.
/// </summary>
[System.Serializable]
public struct ShopCarItem
{
    public int bookId;
    public int shopCarId;
    public string bookName;
    public string bookCe;
    public string bookDescr;
    public float bookPrice;
    public string bookUrl;
    public bool isOn;

    public ShopCarItem(int _bid, int _shopid, string _bname, string _bce, string _bdescr, float _bprice,
        string _burl, bool _value)
    {
        this.bookId = _bid;
        this.shopCarId = _shopid;
        this.bookName = _bname;
        this.bookCe = _bce;
        this.bookDescr = _bdescr;
        this.bookPrice = _bprice;
        this.bookUrl = _burl;
        this.isOn = _value;
    }
}
