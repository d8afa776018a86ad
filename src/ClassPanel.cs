/*
 * Shows a filterable, scrollable grid of books in mColumn columns and keeps items alive only for
 * the visible rows. Init binds the components, sets up a BookItem pool and loads the unfiltered
 * list. A filter-choice event or the go-top button calls RefreshData, which returns the shown
 * items to the pool, requests books and sizes the content. Scrolling calls CheckShowOrHide, which
 * turns the scroll offset into an index range, frees the items that left that range and allocates
 * the ones that entered it, tracking them in mNowShowItems by book index.
 */
using System.Collections.Generic;
using LitJson;
using ObjectPoolSystem;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ClassPanel : BasePanel
{
    private Button m_Btn_Sizer;
    private RectTransform m_Rect_Pool;
    private Image m_Img_Book;
    private Text m_Txt_Subject;
    private Text m_Txt_Name;
    private Text m_Txt_Descr;
    private ScrollRect m_SRect_Book;
    private RectTransform m_Rect_Content;
    private Text m_Txt_Tip;
    private Button m_Btn_GoTop;
    [SerializeField] private int mViewPortSixNine = 1580;

    private void GetBindComponents(GameObject go)
    {
        ComponentAutoBindTool tempBindTool = go.GetComponent<ComponentAutoBindTool>();
        m_Btn_Sizer = tempBindTool.GetBindComponent<Button>(SerializeBtype.Btn_Sizer);
        m_Rect_Pool = tempBindTool.GetBindComponent<RectTransform>(SerializeBtype.Rect_Pool);
        m_Img_Book = tempBindTool.GetBindComponent<Image>(SerializeBtype.Img_Book);
        m_Txt_Subject = tempBindTool.GetBindComponent<Text>(SerializeBtype.Txt_Subject);
        m_Txt_Name = tempBindTool.GetBindComponent<Text>(SerializeBtype.Txt_Name);
        m_Txt_Descr = tempBindTool.GetBindComponent<Text>(SerializeBtype.Txt_Descr);
        m_SRect_Book = tempBindTool.GetBindComponent<ScrollRect>(SerializeBtype.SRect_Book);
        m_Rect_Content = tempBindTool.GetBindComponent<RectTransform>(SerializeBtype.Rect_Content);
        m_Txt_Tip = tempBindTool.GetBindComponent<Text>(SerializeBtype.Txt_Tip);
        m_Btn_GoTop = tempBindTool.GetBindComponent<Button>(SerializeBtype.Btn_GoTop);
    }

    public BookItem bookItem;
    private List<BookItem> bookItems = new List<BookItem>();
    private RectTransform mSRect;
    private CObjectPoolManager<BookItem> mItemPool;
    [SerializeField] private int mItemW = 280;
    [SerializeField] private int mItemH = 380;
    [SerializeField] private int mColumn = 2;

    /// <summary>
    /// Maps a book index to its shown item; a null value marks an index that is reserved while its
    /// item is being set up.
    /// </summary>
    private Dictionary<int, GameObject> mNowShowItems = new Dictionary<int, GameObject>();

    /// <summary>
    /// The last visible index range, so the next scroll frees and allocates only the difference.
    /// </summary>
    [SerializeField] private int mOldMinIndex = -1;
    [SerializeField] private int mOldMaxIndex = -1;
    [SerializeField] private int count = 0;
    [SerializeField] private int mViewPortH;

    public override void Init()
    {
        GetBindComponents(gameObject);
        mSRect = m_SRect_Book.gameObject.GetComponent<RectTransform>();
        // Screens whose width divided by height is at least 0.56, such as 1080x1920 at 0.5625, get
        // the taller viewport height.
        if ((float) Screen.width / Screen.height >= 0.56f)
            mSRect.sizeDelta = new Vector2(mSRect.sizeDelta.x, mViewPortSixNine);
        mItemPool = new CObjectPoolManager<BookItem>();
        mItemPool.InitUIPool(bookItem, 10, 25, m_Rect_Pool.gameObject, "BookItem");
        // Column width comes from the viewport width and overrides the serialized mItemW; a
        // 600-wide viewport with 2 columns gives 300.
        mItemW = (int) (mSRect.sizeDelta.x / mColumn);
        count = 0;

        RegisterUIEvents();
        RefreshData();

        Singleton<EventMgr>.GetInst()
            .AddEventListener<List<SizerItem>, bool>(GameEvent.UI_SIZERITEM_CHOOSE, RefreshData);
    }

    private void RegisterUIEvents()
    {
        m_Btn_Sizer.onClick.AddListener(() =>
        {
            MonoSingleton<UIMgr>.GetInst().PushPanel(PanelName.SizerPanel);
            Singleton<DataRecordPoint>.GetInst().StartRecord(eDataRecordPageType.课堂界面, "筛选");
        });

        m_SRect_Book.onValueChanged.AddListener(a =>
        {
            // The go-top button appears only when the content is taller than 2000 units and the
            // view has scrolled below 0.75, where 1 is the top.
            if (m_Rect_Content.sizeDelta.y > 2000)
                m_Btn_GoTop.gameObject.SetActive(m_SRect_Book.verticalNormalizedPosition < 0.75f);
            CheckShowOrHide();
        });

        m_Btn_GoTop.onClick.AddListener(() =>
        {
            m_SRect_Book.verticalNormalizedPosition = 1f;
            // Going to the top reloads with the current filters, which rebuilds the shown items
            // from index 0.
            RefreshData(mCurrSizerItems);
            m_Btn_GoTop.gameObject.SetActive(false);
        });
    }

    private void CheckShowOrHide()
    {
        if (m_Rect_Content.anchoredPosition.y < 0f && mCurrBookList.Count != 0) return;

        // Integer division turns the offset into the first visible row, and multiplying by the
        // column count gives that row's first index. For example, offset 800 with height 380 and 2
        // columns gives 800/380=2, so index 4.
        var minIndex = (int) m_Rect_Content.anchoredPosition.y / mItemH * mColumn;
        // The last index covers the row at the viewport's bottom edge. With a viewport of 1580,
        // (800+1580)/380=6, so 6*2+2-1=13, and the clamp below caps it at count-1.
        var maxIndex = (int) (m_Rect_Content.anchoredPosition.y + mViewPortH) / mItemH * mColumn + mColumn - 1;
        minIndex = minIndex < 0 ? 0 : minIndex;
        maxIndex = maxIndex >= count ? count - 1 : maxIndex;

        if (minIndex != mOldMinIndex || maxIndex != mOldMaxIndex)
        {
            // Items that scrolled off the top, between the old and the new first index, go back to
            // the pool.
            for (var i = mOldMinIndex; i < minIndex; i++)
                if (mNowShowItems.ContainsKey(i))
                {
                    if (mNowShowItems[i] != null) mItemPool.Free(mNowShowItems[i].GetComponent<BookItem>());
                    mNowShowItems.Remove(i);
                }
        }

        // Items past the new last index go back to the pool when scrolling up.
        for (var i = maxIndex + 1; i <= mOldMaxIndex; i++)
            if (mNowShowItems.ContainsKey(i))
            {
                if (mNowShowItems[i] != null) mItemPool.Free(mNowShowItems[i].GetComponent<BookItem>());
                mNowShowItems.Remove(i);
            }

        mOldMinIndex = minIndex;
        mOldMaxIndex = maxIndex;
        for (var i = minIndex; i <= maxIndex; i++)
            if (!mNowShowItems.ContainsKey(i))
            {
                var tempi = i;
                // The index is reserved before allocating, so the same index is not created twice.
                mNowShowItems.Add(tempi, null);
                var item = mItemPool.Allocate();
                item.transform.SetParent(m_Rect_Content);
                item.transform.localScale = Vector3.one;
                // Columns step right by the item width and rows step down by the item height; with
                // 2 columns, index 5 sits in column 1, row 2.
                item.transform.localPosition = new Vector3(tempi % mColumn * mItemW, -(tempi / mColumn) * mItemH);
                item.GetComponent<RectTransform>().sizeDelta = new Vector2(mItemW, mItemH);
                item.GetComponent<BookItem>().InitBookItem(mCurrBookList[tempi]);
                item.gameObject.SetActive(true);
                if (mNowShowItems.ContainsKey(tempi))
                    mNowShowItems[tempi] = item.gameObject;
                else
                    mItemPool.Free(item.GetComponent<BookItem>());
            }
    }

    public override void OnEnter()
    {
        base.OnEnter();
    }

    [SerializeField] private List<QueryBookInfo> mCurrBookList;
    private List<SizerItem> mCurrSizerItems;

    private void RefreshData(List<SizerItem> items = null, bool value = true)
    {
        mCurrSizerItems = items;
        // Every shown item returns to the pool before the list is replaced, because the old
        // indices will not match the new results.
        foreach (var i in mNowShowItems.Keys)
            if (mNowShowItems[i] != null)
                mItemPool.Free(mNowShowItems[i].GetComponent<BookItem>());
        mNowShowItems.Clear();
        mNowShowItems = new Dictionary<int, GameObject>();

        mCurrBookList.Clear();
        // The scroll rect stays disabled until the results arrive, so scrolling cannot place items
        // from the cleared list.
        m_SRect_Book.enabled = false;
        var postData = new PostSizerBookData();
        // Null items, as passed from Init, send empty id lists. Each chosen filter adds its id to
        // the list for its type, and all three school levels share GradeIds.
        if (items != null)
            for (var i = 0; i < items.Count; i++)
                switch (items[i].myinfo.sType)
                {
                    case SizerType.Primary:
                    case SizerType.Junior:
                    case SizerType.Senior:
                        postData.GradeIds.Add(items[i].myinfo.id);
                        break;
                    case SizerType.Category:
                        postData.CategoryIds.Add(items[i].myinfo.id);
                        break;
                    case SizerType.Semester:
                        postData.SemesterIds.Add(items[i].myinfo.id);
                        break;
                }

        PostMgr.GetInst().GetQueryBook(postData,
            json =>
            {
                if (int.Parse(json.TryParse("code")) != 0)
                {
                    MonoSingleton<CommonTips>.GetInst().ShowTips($"请求：{json.TryParse("message")}", true);
                    return;
                }

                var count = json["data"]["rows"].Count;
                mCurrBookList = new List<QueryBookInfo>();
                for (var i = 0; i < count; i++)
                {
                    var queryBookInfo = CStringExt.GetQueryBookInfo(json["data"]["rows"][i]);
                    mCurrBookList.Add(queryBookInfo);
                }

                this.count = mCurrBookList.Count;
                m_Txt_Tip.text = this.count > 0 ? "" : $"筛选结果为空";
                m_Rect_Content.sizeDelta =
                    new Vector2(0, (Mathf.CeilToInt(this.count / mColumn) + 1) * mItemH + 250);
                m_Rect_Content.anchoredPosition = Vector2.zero;
                m_SRect_Book.enabled = true;
                CheckShowOrHide();
            });
    }

    public override void OnExit()
    {
        base.OnExit();
    }

    private void OnDestroy()
    {
        Singleton<EventMgr>.GetInst()
            .RemoveEventListener<List<SizerItem>, bool>(GameEvent.UI_SIZERITEM_CHOOSE, RefreshData);
    }
}

public class PostSizerBookData
{
    public List<int> GradeIds = new List<int>();
    public List<int> CategoryIds = new List<int>();
    public List<int> SemesterIds = new List<int>();
    /// <summary>
    /// By default the request asks for the first page, with up to 99 books.
    /// </summary>
    public int pageSize = 99;
    public int pageIndex = 1;
    public string order = string.Empty;
    public string sort = string.Empty;
}
