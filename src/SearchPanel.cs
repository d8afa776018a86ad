/*
 * Drives a search screen with three views, shown one at a time: recommendations loaded once
 * through PostMgr.GetHotBookNode, a fixed grid of SearchItemCount suggestion rows refreshed on
 * each keystroke, and a SearchResultPanel. The result panel is filled from the search button or
 * from events 109 and 110. searchInfoList holds the rows being shown and is rebuilt by each reply,
 * while m_searchRequestId discards stale keystroke replies. isSaveSearchResult decides whether
 * OnEnter reopens the last results and whether OnExit keeps them. Init must run before OnEnter,
 * since it binds components, wires listeners once and builds the tween that OnEnter and OnExit
 * play.
 */
using DG.Tweening;
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SearchPanel : BasePanel
{
    private InputField m_Input_Search;
    private Button m_Btn_Return;
    private Button m_Btn_Search;
    private Text m_Txt_Title;

    [SerializeField]
    protected int SearchItemCount = 10;
    [SerializeField]
    protected int SearchInputLimit = 15;
    [SerializeField]
    protected GameObject RecomGo;
    [SerializeField]
    protected GameObject SearchListGo;
    [SerializeField]
    protected SearchResultPanel SearchResultPanel;
    [SerializeField]
    protected GameObject NoFindGo;
    [SerializeField]
    protected GameObject RecomItemPrefab;
    [SerializeField]
    protected RectTransform RecomContainer;  //初始时，这里一定要强制赋值，否则刷新曾出现空指针
    [SerializeField]
    protected RectTransform RecomRoot;
    [SerializeField]
    protected RectTransform RecomContent;
    [SerializeField]
    protected ScrollRect SearchListSR;
    [SerializeField]
    protected Image SearchListImagBg;
    [SerializeField]
    protected RectTransform SearchListContent;
    [SerializeField]
    protected GameObject SearchItemPrefab;
    [SerializeField]
    protected Transform SearchItemContainer;
    [SerializeField]
    protected Button Btn_ToTop;

    /// <summary>
    /// Filled by ResolverHotKnowledge; while it is non-empty, InitRecomList reuses it instead of
    /// requesting again, and nothing in this panel removes its items.
    /// </summary>
    private List<RecomItem> recomItemList = new List<RecomItem>();
    /// <summary>
    /// Fixed set of rows created once by CreateSearchItemList; suggestions beyond its length are
    /// not displayed.
    /// </summary>
    private List<SearchItem> searchItemList = new List<SearchItem>();
    private List<CSearchInfo> searchInfoList = new List<CSearchInfo>();
    private float searchItemHeight;
    private float noFindHeight;
    private bool isEventsRegistered = false;
    /// <summary>
    /// Incremented by each keystroke and by the search button; a keystroke reply is applied only if
    /// the id it captured is still the current one.
    /// </summary>
    private int m_searchRequestId = 0;
    /// <summary>
    /// Set when the result panel is filled; it makes OnEnter reopen the results and OnExit keep the
    /// result items and input text, and the return button and OnRelease clear it.
    /// </summary>
    private bool isSaveSearchResult = false;

    #region 数据打点相关
    /// <summary>
    /// Seconds the input must stay unchanged before the typed keyword is recorded in Update; each
    /// keystroke sets m_isTimer and zeroes m_timer.
    /// </summary>
    private float m_timeDelta = 0.2f;
    private float m_timer = 0;
    private bool m_isTimer = false;
    #endregion 

    /// <summary>
    /// Components are fetched by index from ComponentAutoBindTool, so indices 0 to 3 are tied to
    /// that tool's configured order for this object.
    /// </summary>
    private void GetBindComponents(GameObject go)
    {
        ComponentAutoBindTool tool = go.GetComponent<ComponentAutoBindTool>();

        m_Input_Search = tool.GetBindComponent<InputField>(0);
        m_Btn_Return = tool.GetBindComponent<Button>(1);
        m_Btn_Search = tool.GetBindComponent<Button>(2);
        m_Txt_Title = tool.GetBindComponent<Text>(3);
    }

    public override void Init()
    {
        GetBindComponents(this.gameObject);

        // isEventsRegistered guards RegisterUIEvents and the EventMgr listeners, so repeated Init
        // calls add no duplicate handlers; binding, prefab measuring and the tween still run on
        // every call.
        bool firstInit = !isEventsRegistered;
        if (firstInit)
        {
            RegisterUIEvents();
        }
        
        if(searchItemList.Count <= 0)
        {
            CreateSearchItemList();
        }
        // Heights come from the prefabs' sizeDelta and are used later to size the suggestion
        // background and to offset the recommendation root when the no-result block shows.
        searchItemHeight = SearchItemPrefab.GetComponent<RectTransform>().sizeDelta.y;
        noFindHeight = NoFindGo.GetComponent<RectTransform>().sizeDelta.y;
        SearchItemPrefab.SetActive(false);
        RecomItemPrefab.SetActive(false);

        // The tween to the local origin is paused and kept alive by SetAutoKill(false), so OnEnter
        // can play it forward and OnExit backwards repeatedly.
        var pos = thisRect.DOLocalMove(Vector3.zero, 0.3f);
        pos.SetEase(Ease.InOutQuad);
        pos.SetAutoKill(false);
        pos.Pause();

        if (firstInit)
        {
            Singleton<EventMgr>.GetInst().AddEventListener<CSearchInfo>(109, RecomSearchClick);
            Singleton<EventMgr>.GetInst().AddEventListener<CSearchInfo>(110, SearchListClick);
            isEventsRegistered = true;
        }
    }

    private void RegisterUIEvents()
    {
        m_Input_Search.onValueChanged.AddListener(InputOnValueChanged);
        m_Input_Search.characterLimit = SearchInputLimit;

        m_Btn_Return.onClick.AddListener(() =>
        {
            // Leaving through this button discards saved results, so the OnExit that follows frees
            // the result items and clears the input.
            isSaveSearchResult = false;
            UIMgr.GetInst().PushPanel(PanelPlantformName.HomePanelStr, true);
            DataRecordPoint.GetInst().StartRecord(eDataRecordPageType.搜索界面, "退出搜索");
        });

        m_Btn_Search.onClick.AddListener(OnSearchClick);
        Btn_ToTop.onClick.AddListener(() =>
        {
            // For verticalNormalizedPosition, 1 is the top of the scroll range.
            SearchListSR.verticalNormalizedPosition = 1;
        });

        Btn_ToTop.gameObject.SetActive(false);
        SearchListSR.onValueChanged.AddListener(OnScrollRectUpdate);
    }

    public override void OnEnter()
    {
        base.OnEnter();

        thisRect.DOPlayForward();

        Btn_ToTop.gameObject.SetActive(false);
        // Each entry starts scrolled to the top with the to-top button hidden.
        SearchListSR.verticalNormalizedPosition = 1;

        // Cancels any keyword record still pending from a previous visit.
        m_timer = 0;
        m_isTimer = false;

        // Saved results reappear without a new request; otherwise every view is hidden until
        // InitRecomList shows the recommendations, possibly only after an asynchronous reply.
        if (isSaveSearchResult)
        {
            RecomGo.SetActive(false);
            SearchListGo.SetActive(false);
            SearchResultPanel.gameObject.SetActive(true);
        }
        else
        {
            RecomGo.SetActive(false);
            SearchListGo.SetActive(false);
            SearchResultPanel.gameObject.SetActive(false);
            InitRecomList();
        }
    }

    public override void OnPause()
    {
        base.OnPause();
        SetPanelVisual(true);
    }

    public override void OnExit()
    {
        base.OnExit();

        thisRect.DOPlayBackwards();

        // Always dropped here; saved results survive through SearchResultPanel's own items, not
        // through this list.
        searchInfoList.Clear();
        if (!isSaveSearchResult)
        {
            SearchResultPanel.FreeSearchResultItems();
            // When the field held text, assigning an empty string raises onValueChanged, so
            // InputOnValueChanged runs with an empty key and bumps the request id.
            m_Input_Search.text = "";
        }
    }

    public override void OnRelease()
    {
        base.OnRelease();

        // Unlike OnExit, release discards everything regardless of isSaveSearchResult.
        isSaveSearchResult = false;
        searchInfoList.Clear();
        SearchResultPanel.FreeSearchResultItems();
        m_Input_Search.text = "";
    }

    private void OnDestroy()
    {
        // Pairs with the one-time registrations in Init.
        Singleton<EventMgr>.GetInst().RemoveEventListener<CSearchInfo>(109, RecomSearchClick);
        Singleton<EventMgr>.GetInst().RemoveEventListener<CSearchInfo>(110, SearchListClick);
    }

    #region 创建列表
    private void CreateSearchItemList()
    {
        for (int i = 0; i < SearchItemCount; i++)
        {
            // Items that fail to instantiate or lack SearchItem are skipped, so the list can end
            // up shorter than SearchItemCount.
            GameObject temp = UIHelper.AddUIChild(SearchItemPrefab, SearchItemContainer.gameObject, false);
            if(temp != null)
            {
                SearchItem item = temp.GetComponent<SearchItem>();
                if(item != null)
                {
                    searchItemList.Add(item);
                }
                else
                {
                    Debug.LogError("has no SearchItem Component");
                }
            }
        }
    }
    
    private void InitRecomList()
    {
        if(recomItemList.Count <= 0)
        {
            // Requested only while no recommendation exists; if a reply yields no items the list
            // stays empty and the next entry requests again.
            PostMgr.GetInst().GetHotBookNode(10, ResolverHotKnowledge);
        }
        else
        {
            RecomGo.SetActive(true);
            UpdateNoFindResult(false);
        }
    }

    private void ResolverHotKnowledge(JsonData json)
    {
        // A non-zero code returns silently, leaving RecomGo hidden.
        if (int.Parse(CStringExt.TryParse(json, "code")) != 0)
        {
            return;
        }
        int total = json["data"].Count;
        List<CSearchInfo> kInfos = new List<CSearchInfo>();
        for (int i = 0; i < total; i++)
        {
            CSearchInfo info = json["data"][i].GetSearchInfo();
            kInfos.Add(info);
        }
        for (int i = 0; i < kInfos.Count; i++)
        {
            GameObject temp = UIHelper.AddUIChild(RecomItemPrefab, RecomContainer.gameObject);
            if (temp != null)
            {
                RecomItem item = temp.GetComponent<RecomItem>();
                if(item != null)
                {
                    item.Init(kInfos[i]);
                    recomItemList.Add(item);
                }
                else
                {
                    Debug.LogError("has no RecomItem Component");
                }
            }
        }
        // Sizes are only valid after layout rebuilds, so the resizing runs in a coroutine.
        StartCoroutine(SetRecomLayout());
    }

    private IEnumerator SetRecomLayout()   //保证刷新完成后，再调整检索根节点
    {
        RecomGo.SetActive(true);

        // Forcing the rebuild and waiting for the end of the frame lets RecomContainer report its
        // final height; the root is then made 200 taller, e.g. a 340-high container gives a
        // 540-high root.
        LayoutRebuilder.ForceRebuildLayoutImmediate(RecomContainer);
        yield return new WaitForEndOfFrame();

        Vector2 siz = RecomRoot.sizeDelta;
        siz.y = 200 + RecomContainer.sizeDelta.y;
        RecomRoot.sizeDelta = siz;
        UpdateNoFindResult(false);
    }

    /// <summary>
    /// With the no-result block shown, the root moves down by noFindHeight and the content grows to
    /// hold both: noFindHeight 300 and a 540-high root give the root y -300 and content 840;
    /// otherwise the root returns to 0 and the content matches it.
    /// </summary>
    private void UpdateNoFindResult(bool isNotFind)
    {
        if (isNotFind)
        {
            NoFindGo.SetActive(true);
            RecomRoot.anchoredPosition = new Vector2(0, -noFindHeight);
            Vector2 v2 = RecomContent.sizeDelta;
            v2.y = noFindHeight + RecomRoot.sizeDelta.y;
            RecomContent.sizeDelta = v2;
        }
        else
        {
            NoFindGo.SetActive(false);
            RecomRoot.anchoredPosition = Vector2.zero;
            Vector2 v2 = RecomContent.sizeDelta;
            v2.y = RecomRoot.sizeDelta.y;
            RecomContent.sizeDelta = v2;
        }
    }

    #endregion

    #region 点击事件
    private void InputOnValueChanged(string strKey)
    {
        // Trimming makes whitespace-only input behave as empty.
        strKey = strKey.Trim();
        if (strKey.Length <= 0)
        {
            // Bumping the id makes any reply still in flight be ignored, so a late answer cannot
            // replace the recommendation view.
            m_searchRequestId++;
            SearchListGo.SetActive(false);
            SearchResultPanel.gameObject.SetActive(false);
            RecomGo.SetActive(true);
            UpdateNoFindResult(true);
            searchInfoList.Clear();
        }
        else
        {
            // Every keystroke sends a request and restarts the record timer; only the reply to the
            // latest request is applied, clearing the grid first.
            int requestId = ++m_searchRequestId;
            PostMgr.GetInst().GetSearchList(strKey, SearchItemCount, 1, json =>
            {
                if (requestId == m_searchRequestId)
                {
                    ResolverSearchList(json);
                }
            });

            m_isTimer = true;
            m_timer = 0;
        }
    }

    /// <summary>
    /// 监听输入框时的请求
    /// </summary>
    private void ResolverSearchList(JsonData json)
    {
        // The grid is hidden and the data dropped before the code check, so an error reply leaves
        // an empty grid.
        ClearSearchGrid();
        searchInfoList.Clear();

        if (int.Parse(CStringExt.TryParse(json, "code")) != 0)
        {
            Debug.LogError("ResolverSearchList Error!");
            return;
        }

        // total alone picks the view; rows without a BookId are skipped afterwards, so a positive
        // total can still yield fewer displayed rows.
        if (int.Parse(json["data"]["total"].ToString()) > 0)
        {
            SearchListGo.SetActive(true);
            SearchResultPanel.gameObject.SetActive(false);
            RecomGo.SetActive(false);
        }
        else
        {
            SearchListGo.SetActive(false);
            SearchResultPanel.gameObject.SetActive(false);
            RecomGo.SetActive(true);
            UpdateNoFindResult(true);
            return;
        }

        JsonData rows = json["data"]["rows"];
        for (int i = 0; i < rows.Count; i++)
        {
            JsonData child = rows[i];
            if (!string.IsNullOrEmpty(CStringExt.TryParse(child, "BookId")))
            {
                CSearchInfo info = child.GetSearchInfo();
                searchInfoList.Add(info);
            }
        }

        UpdateSearchGrid(searchInfoList);
    }

    private void ClearSearchGrid()
    {
        for (int i = 0; i < searchItemList.Count; i++)
        {
            searchItemList[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows at most searchItemList.Count rows but sizes the background from infos.Count plus 80;
    /// for example, 3 infos with 60-high items give 260. The content height copies it, and
    /// OnScrollRectUpdate reads that height.
    /// </summary>
    private void UpdateSearchGrid(List<CSearchInfo> infos)
    {
        if (infos.Count <= 0)
        {
            // An empty list returns before resizing, keeping the previous background size.
            return;
        }
        for (int i = 0; i < infos.Count; i++)
        {
            if (i >= searchItemList.Count)
            {
                break;
            }
            searchItemList[i].Init(infos[i]);
            searchItemList[i].gameObject.SetActive(true);
        }

        if(SearchListImagBg != null)
        {
            Vector2 sizeDelta = SearchListImagBg.rectTransform.sizeDelta;
            float temp = 80;
            sizeDelta.y = searchItemHeight * infos.Count+ temp;
            SearchListImagBg.rectTransform.sizeDelta = sizeDelta;

            Vector2 siz = SearchListContent.sizeDelta;
            siz.y = SearchListImagBg.rectTransform.sizeDelta.y;
            SearchListContent.sizeDelta = siz;
        }
    }

    private void UpdateSearchResult()
    {
        // Empty data falls back to recommendations with the no-result block.
        if (searchInfoList.Count <= 0)
        {
            RecomGo.SetActive(true);
            UpdateNoFindResult(true);
            SearchListGo.SetActive(false);
            SearchResultPanel.gameObject.SetActive(false);
        }
        else
        {
            RecomGo.SetActive(false);
            SearchListGo.SetActive(false);
            SearchResultPanel.gameObject.SetActive(true);
            SearchResultPanel.Init(searchInfoList);
            // From here, OnEnter restores this view and OnExit keeps the items.
            isSaveSearchResult = true;
        }
    }

    private void RecomSearchClick(CSearchInfo info)
    {
        // The single payload of event 109 becomes the only result shown.
        searchInfoList.Clear();
        searchInfoList.Add(info);
        UpdateSearchResult();
    }

    private void SearchListClick(CSearchInfo info)
    {
        // Same as RecomSearchClick but for event 110.
        searchInfoList.Clear();
        searchInfoList.Add(info);
        UpdateSearchResult();
    }

    private void OnSearchClick()
    {
        string strKey = m_Input_Search.text;
        strKey = strKey.Trim();
        // Incremented before the empty check, so pending keystroke replies are ignored in both
        // branches.
        m_searchRequestId++;
        if(strKey.Length <= 0)
        {
            SearchListGo.SetActive(false);
            SearchResultPanel.gameObject.SetActive(false);
            RecomGo.SetActive(true);
            UpdateNoFindResult(true);
            searchInfoList.Clear();
        }
        else
        {
            // ResolverSearchButton receives this reply directly, without the request-id check used
            // for keystrokes.
            PostMgr.GetInst().GetSearchList(strKey, SearchItemCount, 1, ResolverSearchButton);
        }
    }

    /// <summary>
    /// 点击搜索按钮时的请求
    /// </summary>
    private void ResolverSearchButton(JsonData json)
    {
        // Parses like ResolverSearchList, but a non-empty result goes to UpdateSearchResult, which
        // hides the SearchListGo activated below and opens SearchResultPanel.
        ClearSearchGrid();
        searchInfoList.Clear();

        if (int.Parse(CStringExt.TryParse(json, "code")) != 0)
        {
            Debug.LogError("ResolverSearchList Error!");
            return;
        }

        if (int.Parse(json["data"]["total"].ToString()) > 0)
        {
            SearchListGo.SetActive(true);
            SearchResultPanel.gameObject.SetActive(false);
            RecomGo.SetActive(false);
        }
        else
        {
            SearchListGo.SetActive(false);
            SearchResultPanel.gameObject.SetActive(false);
            RecomGo.SetActive(true);
            UpdateNoFindResult(true);
            return;
        }

        JsonData rows = json["data"]["rows"];
        for (int i = 0; i < rows.Count; i++)
        {
            JsonData child = rows[i];
            if (!string.IsNullOrEmpty(CStringExt.TryParse(child, "BookId")))
            {
                CSearchInfo info = child.GetSearchInfo();
                searchInfoList.Add(info);
            }
        }

        UpdateSearchResult();
    }

    private void OnScrollRectUpdate(Vector2 pos)
    {
        // Only content taller than 2000 changes the button, showing it once scrolled past the
        // middle (below 0.5); shorter content leaves it as it was.
        if (SearchListContent.sizeDelta.y > 2000)
        {
            SetGoActive(Btn_ToTop, SearchListSR.verticalNormalizedPosition < 0.5f);
        }
    }

    private void SetGoActive(Component com, bool value = false)
    {
        com.gameObject.SetActive(value);
    }
    #endregion


    private void Update()
    {
        // Because keystrokes zero m_timer, the keyword is recorded once input has been idle for
        // m_timeDelta (0.2 s), using the field's untrimmed text at that moment.
        if (m_isTimer)
        {
            m_timer += Time.deltaTime;
            if (m_timer >= m_timeDelta)
            {
                m_isTimer = false;
                m_timer = 0;

                DataRecordPoint.GetInst().StartRecord(eDataRecordPageType.搜索界面, "搜索关键字_" + m_Input_Search.text, -1, true, true);
            }
        }
    }
}
