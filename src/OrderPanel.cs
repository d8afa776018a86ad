/*
 * Runs the order list screen. Each Toggle among the children is a tab; turning one on maps its
 * index to a server status filter, frees the shown cards to a pool and requests the orders. The
 * reply is parsed into OrderInfo objects and laid out as pooled OrderItem cards 350 units apart.
 * Cards call DestoryItemAction after a delete and RefreshLayout after expanding or collapsing.
 * OnExit switches all tabs off and returns every card, and the SET_TAP_MENU event lets other code
 * select a tab by index.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ObjectPoolSystem;

/// <summary>
/// Values are tab positions in mToggleList, which follow GetComponentsInChildren order, so
/// reordering the toggles in the hierarchy changes which filter each tab sends.
/// </summary>
enum ORDER_PANEL_MENU
{
    AllOrder = 0,
    UnPay,
    Completed,
    Canceled,
    Count
}

public class OrderPanel : BasePanel
{
    private List<OrderItem> OrderItemList = new List<OrderItem>();

    public Button m_Btn_Retrun;
    public RectTransform m_OrderItemContainer;
    public Transform m_OrderItemPool;
    public OrderItem m_OrderItem;
    [SerializeField] protected Button m_Btn_GotoTop;
    [SerializeField] protected ScrollRect m_ScrollRect;
    ObjectPoolSystem.CObjectPoolManager<OrderItem> OrderItemPool;


    List<Toggle> mToggleList;
    /// <summary>
    /// -1 means no tab is loaded, so the first selection after Awake or OnExit always requests
    /// orders.
    /// </summary>
    int currentIndex = -1;
    List<OrderInfo> bookInfoList = new List<OrderInfo>();
    /// <summary>
    /// Cleared by OnExit while it switches toggles off, so the listener ignores those changes.
    /// </summary>
    private bool isToggleValid = true;
    protected override void Awake()
    {
        base.Awake();
        m_OrderItem.gameObject.SetActive(false);
		// 获取所有listItem中的Toggle组件，为其添加ValueChange
		mToggleList = new List<Toggle>(transform.GetComponentsInChildren<Toggle>());
        foreach (var item in mToggleList)
        {
            item.isOn = false;
            // Reacts only when a toggle turns on. The index comes from the toggle's name, so with
            // duplicate names the first match wins, and an unknown name gives -1.
            item.onValueChanged.AddListener((bool isOn) => {
                if(isOn&&isToggleValid)
                {
                    TabMenuOnChange(GetTabIndex(item.name));
                }
            });
        }

        m_Btn_Retrun.onClick.AddListener(() => {
            MonoSingleton<UIMgr>.GetInst().PushPanel("UserPanel", false);
            Singleton<EventMgr>.GetInst().EventTrigger(GameEvent.UPDATE_MANAGE_PANEL, MANAGE_PANEL_MENU.UP_LOAD_MAJOR_INFORMATION);
        });

        m_Btn_GotoTop.onClick.AddListener(() =>
        {
            // 1 is the top for verticalNormalizedPosition.
            m_ScrollRect.verticalNormalizedPosition = 1;
        });
        m_Btn_GotoTop.gameObject.SetActive(false);
        m_ScrollRect.onValueChanged.AddListener(OnScrollRectUpdate);

        OrderItemPool = new ObjectPoolSystem.CObjectPoolManager<OrderItem>();
        OrderItemPool.InitUIPool(m_OrderItem, 10, 20, m_OrderItemPool.gameObject, "OrderItem");
        // Removed again in OnDestroy.
        Singleton<EventMgr>.GetInst().AddEventListener<int>(GameEvent.SET_TAP_MENU, SetTabMenu);
    }

    public override void OnEnter()
    {
        base.OnEnter();
        // Each entry starts at the top with the jump button hidden.
        m_ScrollRect.verticalNormalizedPosition = 1;
        m_Btn_GotoTop.gameObject.SetActive(false);
    }
    public override void OnExit()
    {
        // Resetting currentIndex makes re-entering the same tab reload it.
        currentIndex = -1;
        isToggleValid = false;
        // Toggles are switched off both through the group and one by one, while isToggleValid is
        // false, so no reload is triggered.
        this.GetComponent<ToggleGroup>().SetAllTogglesOff();
        for (int i = 0; i < mToggleList.Count; i++)
        {
            mToggleList[i].isOn = false;
        }
        isToggleValid = true;
        //退出时清除listItem面板
       
        for (int i = OrderItemList.Count - 1; i >= 0; i--)
        {
            // Cards go back to the pool rather than being destroyed.
            OrderItemPool.Free(OrderItemList[i]);
        }

        OrderItemList.Clear();

        bookInfoList.Clear();
        base.OnExit();
    }
    /// <summary>
    /// 监听事件
    /// </summary>
    /// <param name="index"></param>
    private void SetTabMenu(int index)
    {
        // Turning the toggle on fires its listener, which loads that tab; if it is already on,
        // nothing changes. An index outside the toggle list throws.
        mToggleList[index].isOn = true;
    }
    private int GetTabIndex(string tabName)
    {
        int _index = -1;
        for (int i = 0; i < mToggleList.Count; i++)
        {
            if (mToggleList[i].name.Equals(tabName))
            {
                _index = i;
                break;
            }
        }
        return _index;
    }
    private void TabMenuOnChange(int index)
    {
        if (currentIndex == index)
            return;
        currentIndex = index;
        string orderState = "";
        // Maps the tab to a status filter: AllOrder sends an empty string, UnPay 0, Completed 1,
        // Canceled 4. For example, index 3 sends 4. An index of -1 or any other value also sends
        // the empty string.
        switch (index)
        {
            case (int)ORDER_PANEL_MENU.AllOrder: orderState = ""; break;
            case (int)ORDER_PANEL_MENU.UnPay: orderState = "0"; break;
            case (int)ORDER_PANEL_MENU.Completed: orderState = "1"; break;
            case (int)ORDER_PANEL_MENU.Canceled: orderState = "4"; break;
        }

        m_ScrollRect.verticalNormalizedPosition = 1;
        m_Btn_GotoTop.gameObject.SetActive(false);

        InitTotalOrderItems(orderState);
    }

    private void InitTotalOrderItems(string orderState)
    {
        // Current cards are freed before the request, so the list is empty while the reply is
        // pending.
        for (int i = OrderItemList.Count - 1; i >= 0; i--)
        {
            OrderItemPool.Free(OrderItemList[i]);
        }

        OrderItemList.Clear();
        Singleton<PostMgr>.GetInst().GetAllOrders(orderState, "", 100, ResolverAllOrder);
    }

    private void ResolverAllOrder(JsonData json)
    {
        // A non-zero code only logs; int.Parse throws if code is not numeric.
        if (int.Parse(json["code"].ToString()) != 0)
        {
            Debug.LogError("ResolverAllOrder Error!"); return;
        }

        int cout = json["data"]["rows"].Count;

        // With no rows the method returns before clearing bookInfoList, which keeps the previous
        // tab's entries.
        if (cout <= 0)
        {
            Debug.Log("has no order"); return;
        }

        this.bookInfoList.Clear();
        for (int index = 0; index < cout; index++)
        {
            OrderInfo info = json["data"]["rows"][index].GetAllOrderInfo();
            this.bookInfoList.Add(info);
        }

        for (int i = 0; i < bookInfoList.Count; i++)
        {
            OrderItem ite = OrderItemPool.Allocate();
            ite.transform.SetParent(m_OrderItemContainer, false);
            // Each card is placed 350 units below the last at x 562.5; for example, i = 2 goes to
            // y -700. The container is then sized at the same 350 per card, so 4 orders give 1400.
            ite.transform.localPosition = new Vector2(562.5f, i * -350);
            ite.transform.localScale = Vector3.one;
            ite.Init(bookInfoList[i], DestoryItemAction, RefreshLayout);
            OrderItemList.Add(ite);
        }

        LayoutRebuilder.ForceRebuildLayoutImmediate(this.GetComponent<RectTransform>());
        m_OrderItemContainer.sizeDelta = new Vector2(m_OrderItemContainer.sizeDelta.x, bookInfoList.Count * 350);
    }

    /// <summary>
    /// Called by a card after its delete reply; the container height stays as ResolverAllOrder set
    /// it.
    /// </summary>
    private void DestoryItemAction(OrderItem item)
    {
        OrderItemList.Remove(item);
        OrderItemPool.Free(item);
    }

    private void RefreshLayout()
    {
        // Rebuilds the container after a card changed size, then resets its anchored position to
        // zero.
        LayoutRebuilder.ForceRebuildLayoutImmediate(m_OrderItemContainer);
        m_OrderItemContainer.anchoredPosition = Vector2.zero;
    }

    void OnScrollRectUpdate(Vector2 pos)
    {
        // The jump button is only updated once the container is taller than 2000: 6 cards (2100)
        // qualify, 5 (1750) do not. It then shows below 0.75, where 1 is the top, and otherwise
        // keeps its last state.
        if (m_OrderItemContainer.sizeDelta.y > 2000)
            SetGoActive(m_Btn_GotoTop, m_ScrollRect.verticalNormalizedPosition < 0.75);
    }

    void SetGoActive(UnityEngine.Component com, bool value = false)
    {
        com.gameObject.SetActive(value);
    }

    void OnDestroy()
    {
        Singleton<EventMgr>.GetInst().RemoveEventListener<int>(GameEvent.SET_TAP_MENU, SetTabMenu);
    }
}

/// <summary>
/// Scroll rect nested in another one: drags that run across its own axis go to the outer
/// ScrollRect, and any other drag end goes to the OrderDelete component on the same object.
/// </summary>
public class OrderScrollRect : MonoBehaviour
{
    private ScrollRect OtherScrollRect;
    private ScrollRect _myScrollRect;
    private bool scrollOther;
    private bool scrollOtherHorizontally;
    void Awake()
	{
		// The search starts at the parent, so this object's own ScrollRect is skipped.
		OtherScrollRect = transform.parent.GetComponentInParent<ScrollRect>();
		_myScrollRect = gameObject.GetComponent<ScrollRect>();
		scrollOtherHorizontally = _myScrollRect.horizontal;
        UIEventListener.Bind(gameObject).onBeginDrag += OnBeginDrag;
        UIEventListener.Bind(gameObject).onDrag += OnDrag;
        UIEventListener.Bind(gameObject).onEndDrag += OnEndDrag;
	}
    public void OnBeginDrag(BaseEventData eventData)
	{
		PointerEventData d = eventData as PointerEventData;

        float distanceX_ = Mathf.Abs(d.position.x  - d.pressPosition.x);
        float distanceY_ = Mathf.Abs(d.position.y - d.pressPosition.y);
        // Hand-off happens when the vertical distance is larger, both for a horizontal inner rect
        // and, through the else branch, for a non-horizontal one. Equal distances never hand off,
        // and the own rect stays disabled until OnEndDrag.
        if (scrollOtherHorizontally)
        {
        	if (distanceX_ < distanceY_)
        	{
	            scrollOther = true;
	            _myScrollRect.enabled = false;
	            OtherScrollRect.OnBeginDrag(d);
				return;
        	}
        }
		else if (distanceY_ > distanceX_)
		{
            scrollOther = true;
            _myScrollRect.enabled = false;
            OtherScrollRect.OnBeginDrag(d);
		}
    }

    public void OnEndDrag(BaseEventData eventData)
    {
    	PointerEventData d = eventData as PointerEventData;
        // A handed-off drag re-enables the own rect and ends on the outer one; only other drags
        // reach OrderDelete.
        if (scrollOther)
        {
            scrollOther = false;
            _myScrollRect.enabled = true;
            OtherScrollRect.OnEndDrag(d);
            return;
        }

         _myScrollRect.GetComponent<OrderDelete>().OnEndDrag(d);
    }
    public void OnDrag(BaseEventData eventData)
    {
        PointerEventData d = eventData as PointerEventData;
        // Only handed-off drags are forwarded.
        if (scrollOther)
        {
            OtherScrollRect.OnDrag(d);
        }
    }
}
