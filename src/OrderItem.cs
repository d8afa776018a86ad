using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// One card in the order list. It shows the first book collapsed, can expand to list every book,
/// and slides a delete strip sideways on a horizontal swipe.
/// </summary>
public class OrderItem : MonoBehaviour
{
    public Transform m_BookGridContainer;
    public OrderBookGrid m_OrderBookGrid;

    /// <summary>
    /// Instances cloned from the hidden m_OrderBookGrid template, one per book, rebuilt on every
    /// Init.
    /// </summary>
    private List<OrderBookGrid> OrderBookGridList = new List<OrderBookGrid>();

    public OrderItemDes m_OrderDes1;
    public OrderItemDes m_OrderDes2;
    public GameObject OrderDelete;
    public Button m_EnterDitailBtn;

    OrderInfo orderInfo;
    public OrderInfo OrderInfo
    {
        get { return orderInfo; }
    }
    System.Action<OrderItem> destoryAction;
    System.Action refreshAction;

    public Transform m_OrderItemFill;
    public Transform m_DeleteFill;
    public ScrollRect OtherScrollRect;
    public ScrollRect _myScrollRect;
    private bool scrollOther;
    private bool scrollOtherHorizontally;
    RectTransform rectTrans;
    private bool start = true;
    private int LOrR;
    Vector2 pointerEventData;
    /// <summary>
    /// Wires the detail and delete buttons and routes drags from the card's own ScrollRect through
    /// this class.
    /// </summary>
    void Awake()
    {
        rectTrans = GetComponent<RectTransform>();

        // The template only serves as a clone source and must stay hidden.
        m_OrderBookGrid.gameObject.SetActive(false);

        m_EnterDitailBtn.onClick.AddListener(() =>
        {
            CUserInfoManager.instance.m_OrderInfo = orderInfo;
            // Collapses the card before leaving, so it is back at its 300-high shape when the
            // panel returns.
            DropClick(false);
            MonoSingleton<UIMgr>.GetInst().PushPanel("OrderDetailPanel", true);
        });
        OrderDelete.GetComponent<Button>().onClick.AddListener(() =>
        {
            Singleton<PostMgr>.GetInst().DeleteOrder(orderInfo.m_OrderID, (obj1) =>
            {
                // The card is handed back to the owner only after the server callback, so a failed
                // delete leaves it on screen.
                destoryAction?.Invoke(this);
            });
        });
        // Cached once; a horizontal inner ScrollRect means vertical gestures belong to the outer
        // list.
        scrollOtherHorizontally = _myScrollRect.horizontal;
        UIEventListener.Bind(_myScrollRect.gameObject).onBeginDrag += OnBeginDrag;
        UIEventListener.Bind(_myScrollRect.gameObject).onDrag += OnDrag;
        UIEventListener.Bind(_myScrollRect.gameObject).onEndDrag += OnEndDrag;
    }
    /// <summary>
    /// Decides at drag start who owns the gesture. A mostly vertical drag is forwarded to
    /// OtherScrollRect. The horizontal sign is kept in LOrR: 1 means left, 2 means right, 0 means
    /// no motion.
    /// </summary>
    public void OnBeginDrag(BaseEventData eventData)
    {
        PointerEventData d = eventData as PointerEventData;
        pointerEventData = d.pressPosition;
        float distanceX_ = Mathf.Abs(d.position.x - pointerEventData.x);
        float distanceY_ = Mathf.Abs(d.position.y - pointerEventData.y);
        if (scrollOtherHorizontally)
        {
            if (distanceX_ < distanceY_)
            {
                scrollOther = true;
                _myScrollRect.enabled = false;
                OtherScrollRect.OnBeginDrag(d);
                Debug.LogWarning(d.position.x - d.pressPosition.x);
            }
            // The direction is recorded even when the drag was forwarded, so a later end drag may
            // still slide the strip.
            if (d.position.x - d.pressPosition.x > 0)
            {
                LOrR = 2;
            }
            else if (d.position.x - d.pressPosition.x <0)
            {
                LOrR = 1; 

            }
            else
            {
                LOrR = 0;
            }
            return;
        }
        if (distanceY_ > distanceX_)
        {
            scrollOther = true;
            _myScrollRect.enabled = false;
            OtherScrollRect.OnBeginDrag(d);
        }
    }

    public void onPointerUp(BaseEventData eventData) {
        Debug.LogError("鼠标抬起");
    }

    /// <summary>
    /// A forwarded drag only restores the inner ScrollRect; an owned drag starts the slide of the
    /// delete strip.
    /// </summary>
    public void OnEndDrag(BaseEventData eventData)
    {
        if (scrollOther)
        {
            scrollOther = false;
            OtherScrollRect.OnEndDrag(eventData as PointerEventData);
            _myScrollRect.enabled = true;
            return;
        }
        else {
            StartCoroutine(ChoseEventtirgger());
        }
    }
    public void OnDrag(BaseEventData eventData)
    {
        PointerEventData d = eventData as PointerEventData;
        if (scrollOther)
        {
            OtherScrollRect.OnDrag(d);
        }
    }
    private void OnButton()
    {
        CUserInfoManager.instance.m_OrderInfo = orderInfo;
        MonoSingleton<UIMgr>.GetInst().PushPanel("OrderDetailPanel", true);
        start = true;
    }
    /// <summary>
    /// Moves m_DeleteFill step by step in the recorded direction until it reaches -460 (open) or 0
    /// (closed). start blocks a second run while one is in progress.
    /// </summary>
    private IEnumerator ChoseEventtirgger()
    {
        Debug.Log("测试移动:" + start);
        if (start)
        {
            start = false;
            // Moving left snaps to -460 once past -458, so a step overshooting the bound still
            // lands exactly.
            yield return new WaitForFixedUpdate();
            Debug.LogWarning(LOrR);
            while (LOrR == 1) {
                yield return new WaitForFixedUpdate();
                Debug.Log("left");
                // 5 units a step, so the 460 units take under two seconds of physics steps.
                m_DeleteFill.transform.Translate(Vector3.left * 5);
                Debug.Log("删除按钮位置:" + m_DeleteFill.transform.localPosition.x);
                if (m_DeleteFill.transform.localPosition.x <= -458)
                {
                    m_DeleteFill.transform.localPosition = new Vector2(-460, m_DeleteFill.transform.localPosition.y);
                    start = true;
                    LOrR = 0;
                    break;
                }
            }
            while (LOrR == 2)
            {
                yield return new WaitForFixedUpdate();
                Debug.Log("right");
                m_DeleteFill.transform.Translate(Vector3.right * 5);
                Debug.Log("删除按钮位置:" + m_DeleteFill.transform.localPosition.x);
                if (m_DeleteFill.transform.localPosition.x >= 0)
                {
                    m_DeleteFill.transform.localPosition = new Vector2(0, m_DeleteFill.transform.localPosition.y);
                    start = true;
                    LOrR = 0;
                    break;
                }
            }
            // Also reset here, so a run with LOrR of 0 does not leave the card locked.
            start = true;
        }
    }
    /// <summary>
    /// Binds an order to a reused (pooled) card. The old coroutine, book rows, delete-strip offset
    /// and the delete button an expanded card hid are all reset first, because the object may have
    /// been shown before.
    /// </summary>
    public void Init(OrderInfo info, System.Action<OrderItem> action, System.Action refreshLayout)
    {
        StopAllCoroutines();
        orderInfo = info;
        destoryAction = action;
        refreshAction = refreshLayout;
        Clear();
        m_OrderDes1.gameObject.SetActive(true);
        m_OrderDes2.gameObject.SetActive(false);
        OrderDelete.SetActive(true);
        start = true;
        m_DeleteFill.transform.localPosition = new Vector2(0, m_DeleteFill.transform.localPosition.y);
        m_DeleteFill.GetComponent<RectTransform>().sizeDelta = new Vector2(m_DeleteFill.GetComponent<RectTransform>().sizeDelta.x, 300);
        m_OrderItemFill.GetComponent<RectTransform>().sizeDelta = new Vector2(m_DeleteFill.GetComponent<RectTransform>().sizeDelta.x, 300);
        // Completed orders show their pay date; all others show the order date.
        string StrTime = orderInfo.m_OderState == eOrderState.eSuccess ? orderInfo.m_PayDate : orderInfo.m_OrderDate;
        List<OrderBookInfo> bookInfo = orderInfo.m_OrderBookList;
        int bookCount = bookInfo.Count;
        for (int i = 0; i < bookCount; i++)
        {
            GameObject obj = UIHelper.AddUIChild(m_OrderBookGrid.gameObject, m_BookGridContainer.gameObject);
            if (obj != null)
            {
                OrderBookGrid goodGrid = obj.GetComponent<OrderBookGrid>();
                if (goodGrid != null)
                {
                    goodGrid.transform.SetParent(m_BookGridContainer, false);
                    // The last flag tells the row it is the only book.
                    goodGrid.Init(bookInfo[i].m_GetegoryName, bookInfo[i].m_BookContent, bookInfo[i].m_BookPrice, bookCount <= 1);
                    OrderBookGridList.Add(goodGrid);
                }
            }
        }
        // With several books only the first row shows while collapsed; both description panels get
        // the total price and the expand button.
        if (bookCount > 1)
        {
            for (int i = 0; i < OrderBookGridList.Count; i++)
            {
                if (i != 0)
                {
                    OrderBookGridList[i].gameObject.SetActive(false);
                }
            }
            m_OrderDes1.Init(this.orderInfo, this, this.orderInfo.m_OrderPrice, StrTime, this.orderInfo.m_OderState, true, true);
            m_OrderDes2.Init(this.orderInfo, this, this.orderInfo.m_OrderPrice, StrTime, this.orderInfo.m_OderState, true, true);
        }
        else
        {
            m_OrderDes1.Init(this.orderInfo, this, this.orderInfo.m_OrderPrice, StrTime, this.orderInfo.m_OderState, false, false);
        }
    }

    /// <summary>
    /// true expands the card to show every book with its price and hides delete; false collapses it
    /// back to the first row without a price.
    /// </summary>
    public void DropClick(bool isDropDown)
    {
        if (isDropDown)
        {
            OrderDelete.SetActive(false);
            // Clearing start stops the swipe coroutine from running while the card is expanded.
            start = false;
            for (int i = 0; i < OrderBookGridList.Count; i++)
            {
                OrderBookGridList[i].gameObject.SetActive(true);
                OrderBookGridList[i].SetBookPriceActive(true);
            }
            // Height is 250 plus 160 per book, so 3 books give 730.
            m_OrderItemFill.GetComponent<RectTransform>().sizeDelta = new Vector2(m_OrderItemFill.GetComponent<RectTransform>().sizeDelta.x, 250 + 160 * OrderBookGridList.Count);
            LayoutRebuilder.ForceRebuildLayoutImmediate(rectTrans);
            // The panel rebuilds its container so the cards below move to fit the new height.
            refreshAction?.Invoke();
        }
        else
        {
            OrderDelete.SetActive(true);
            start = true;
            for (int i = 0; i < OrderBookGridList.Count; i++)
            {
                if (i == 0)
                {
                    OrderBookGridList[i].gameObject.SetActive(true);
                    OrderBookGridList[i].SetBookPriceActive(false);
                }
                else
                {
                    OrderBookGridList[i].gameObject.SetActive(false);
                }
            }
            m_OrderItemFill.GetComponent<RectTransform>().sizeDelta = new Vector2(m_OrderItemFill.GetComponent<RectTransform>().sizeDelta.x, 300);
            LayoutRebuilder.ForceRebuildLayoutImmediate(rectTrans);
            refreshAction?.Invoke();
        }

        // Des1 belongs to the collapsed state and Des2 to the expanded one.
        m_OrderDes1.gameObject.SetActive(!isDropDown);
        m_OrderDes2.gameObject.SetActive(isDropDown);
    }

    public void Clear()
    {
        for (int i = OrderBookGridList.Count - 1; i >= 0; i--)
        {
            GameObject.Destroy(OrderBookGridList[i].gameObject);
        }
        OrderBookGridList.Clear();
    }

    void OnDestroy()
    {
        orderInfo = null;
        destoryAction = null;
        refreshAction = null;
        Clear();
    }
}
