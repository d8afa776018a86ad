/*
 * Drives the home screen. On entry it refreshes the grade label and the login-dependent buttons,
 * checks sign-in status, and requests the subject list and ad banners from the server. The subject
 * response is filtered to six fixed names and handed to SRectPageSubject, which selects the
 * current subject. Event 106 then carries a subject id that triggers a book-list request, and that
 * response rebuilds pooled book items in a two-column grid and resizes the scroll content. The
 * three lists and CUserInfoManager.instance.m_CurrSubjectID are the state shared between these
 * steps, and Init must run before OnEnter because it creates the pool and registers the listeners.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using ObjectPoolSystem;
using LitJson;

public class HomePanel : BasePanel
{
    [SerializeField]
    protected Button ChangeGradeBtn;

    [SerializeField]
    protected Text TextGrade;

    [SerializeField]
    protected Button SignInBtn;

    [SerializeField]
    protected Button SearchBtn;

    [SerializeField]
    protected Button LoginBtn;

    [SerializeField]
    protected ScrollRect ScrollRect;

    [SerializeField]
    protected RectTransform Content;

    [SerializeField]
    protected Transform BookPool;

    [SerializeField]
    protected Transform HomePageBookContainer;

    [SerializeField]
    protected HomePageBookItem HomePageBookItemPrefab;

    [SerializeField]
    protected Button Btn_GotoTop;

    [SerializeField]
    protected RectTransform BottomTrans;

    [SerializeField]
    protected Text NomoreText;

    [SerializeField]
    protected GameObject EditorBook;

    /// <summary>
    /// subjectInfoList holds the filtered subjects in display order, and bookInfoList holds the
    /// last book response. bookItemList holds the pooled items currently placed under
    /// HomePageBookContainer; they are returned to bookItemPool before the grid is rebuilt or the
    /// panel is released.
    /// </summary>
    private List<CSubjectInfo> subjectInfoList = new List<CSubjectInfo>();
    private List<HomePageBookInfo> bookInfoList = new List<HomePageBookInfo>();
    private List<HomePageBookItem> bookItemList = new List<HomePageBookItem>();

    /// <summary>
    /// Set by the change-grade button so that OnPause can tell the pause came from opening
    /// ChangeGradePanel; OnEnter clears it.
    /// </summary>
    private bool isGotoChangeGrade = false;
    /// <summary>
    /// Grade id sent to the server in place of the grade id "-1".
    /// </summary>
    public static readonly string TotalGradeID = "null";

    /// <summary>
    /// Layout values for the book grid: two books per row and a fixed row height. bottomHeight is
    /// overwritten in Init with the real height of BottomTrans.
    /// </summary>
    private int columBookCount = 2;
    private float bottomHeight = 600;
    private float bookHeight = 736;
    
    private ObjectPoolSystem.CObjectPoolManager<HomePageBookItem> bookItemPool;
    private SRectPageAdGroup adGroup;
    private SRectPageSubject pageSubject;
    /// <summary>
    /// Optional buttons; Init and OnEnter check them for null before use.
    /// </summary>
    public Button m_Exit;
    public Button m_ClearCache;
    
    public override void Init()
    {
        base.Init();

        adGroup = GetComponentInChildren<SRectPageAdGroup>();
        pageSubject = GetComponentInChildren<SRectPageSubject>();
        // The prefab and the filler book start hidden. The pool makes copies from the prefab, and
        // the filler is shown only when the book count is odd.
        HomePageBookItemPrefab.gameObject.SetActive(false);
        EditorBook.SetActive(false);

        ChangeGradeBtn.onClick.AddListener(() =>
        {
            isGotoChangeGrade = true;
            MonoSingleton<UIMgr>.GetInst().PushPanel("ChangeGradePanel");
            Singleton<DataRecordPoint>.GetInst().StartRecord(eDataRecordPageType.首页界面, "切换年级");
        });

        SignInBtn.onClick.AddListener(() =>
        {
            MonoSingleton<UIMgr>.GetInst().OpenTopOrMidUI("SignInPanel", UILAYER.MID);
        });

        SearchBtn.onClick.AddListener(() =>
        {
            MonoSingleton<UIMgr>.GetInst().PushPanel("SearchPanel");
            Singleton<DataRecordPoint>.GetInst().StartRecord(eDataRecordPageType.首页界面, "搜索");
        });

        LoginBtn.onClick.AddListener(() =>
        {
            // Raises event 203 with 0, the same event and argument Exit raises after logging out.
            Singleton<EventMgr>.GetInst().EventTrigger<int>(203, 0);
        });

        Btn_GotoTop.onClick.AddListener(() =>
        {
            // A normalized position of 1 is the top of a vertical ScrollRect.
            ScrollRect.verticalNormalizedPosition = 1.0f;
        });

        Btn_GotoTop.gameObject.SetActive(false);
        // The go-to-top button starts hidden and is shown only by OnScrollRectUpdate.
        ScrollRect.onValueChanged.AddListener(OnScrollRectUpdate);

        bookItemPool = new ObjectPoolSystem.CObjectPoolManager<HomePageBookItem>();
        // The pool is built from the hidden prefab, with BookPool's GameObject passed as the
        // object it uses.
        bookItemPool.InitUIPool(HomePageBookItemPrefab, 20, 30, BookPool.gameObject,"BookItem");

        // These three listeners are removed in OnDestroy with the same ids and handlers, so a
        // change on one side needs the same change on the other.
        Singleton<EventMgr>.GetInst().AddEventListener(105, SetSignInUI);
        Singleton<EventMgr>.GetInst().AddEventListener<int>(106, UpdateBook);
        Singleton<EventMgr>.GetInst().AddEventListener<string>(107, ChangeGradeUpdateBookAndKonwledge);

        // Read once here, so any later size change of BottomTrans does not reach CreateBooks.
        bottomHeight = BottomTrans.sizeDelta.y;

        // The grade button and label are hidden here, and no other code in this class shows them
        // again.
        ChangeGradeBtn.gameObject.SetActive(false);

        TextGrade.gameObject.SetActive(false);

        if (m_Exit)
        {
            m_Exit.onClick.AddListener(Exit);
        }

        if (m_ClearCache)
        {
            m_ClearCache.onClick.AddListener(() =>
            {
                MonoSingleton<UIMgr>.GetInst().OpenTopOrMidUI("ClearPanel_window", UILAYER.MID);
            });
        }
    }

    public override void OnEnter()
    {
        base.OnEnter();

        // Reset so that only a pause that follows the change-grade button is treated specially.
        isGotoChangeGrade = false;

        UpdateGradeUI();

        // The login button is shown only to users who are not logged in.
        LoginBtn.gameObject.SetActive(!CUserInfoManager.instance.m_LoginStatus);
        CheckAutoOpenSignInPanel();

        // Applies the go-to-top visibility rule for the current content height before the position
        // is reset to the top.
        OnScrollRectUpdate(Vector2.zero);

        ScrollRect.verticalNormalizedPosition = 1.0f;

        // Because the list is cleared just before the check, the subject and ad requests run on
        // every entry. InitAdGroup still skips its request once the ad pager has been built.
        subjectInfoList.Clear();
        if(subjectInfoList.Count<=0)
        {
            InitSubjectItem();
            InitAdGroup();
        }

        // The exit button follows the login state.
        if(CUserInfoManager.instance.m_LoginStatus)
        {
            if (m_Exit)
            {
                m_Exit.gameObject.SetActive(true);
            }
        }else{
            if (m_Exit)
            {
                m_Exit.gameObject.SetActive(false);
            }
        }
    }

    public override void OnPause()
    {
        base.OnPause();

        // SetPanelVisual(true) is called only when this pause was caused by the change-grade
        // button.
        if (isGotoChangeGrade)
        {
            SetPanelVisual(true);
        }
    }

    public override void OnRelease()
    {
        base.OnRelease();
        // Tears down per-entry state. It clears the subjects and the subject selection, returns
        // every pooled book item, resets the scroll, and parks the filler book back under
        // BookPool.
        subjectInfoList.Clear();
        pageSubject.ResetDefualt();

        for (int i = bookItemList.Count - 1; i >= 0; i--)
        {
            bookItemPool.Free(bookItemList[i]);
        }
        bookItemList.Clear();
        
        ScrollRect.verticalNormalizedPosition = 1.0f;

        SetEditorBook(false);
    }

    //更新年级信息
    private void UpdateGradeUI()
    {
        // Logged-in users take the grade name from the initialize info and guests from the local
        // user info. The same split picks the grade id in InitSubjectItem and UpdateBook.
        if (CUserInfoManager.instance.m_LoginStatus)
        {
            TextGrade.text = CUserInfoManager.instance.m_InitializeInfo.m_GradeName;
        }
        else
        {
            TextGrade.text = CUserInfoManager.instance.m_UserInfo.m_strGradeName;
        }
    }

    //检测是否需要进入签到界面
    private void CheckAutoOpenSignInPanel()
    {
        // Guests never see the sign-in button and never send the sign-in request.
        if (!CUserInfoManager.instance.m_LoginStatus) 
        {
            SignInBtn.gameObject.SetActive(false);
            return;
        }
        SignInBtn.gameObject.SetActive(true);
        Singleton<PostMgr>.GetInst().UserSignIn(ResolverSignIn);
    }
    //返回是否已签到数据
    private void ResolverSignIn(JsonData json)
    {
        // Only a code of 0 opens SignInPanel; any other code leaves the screen unchanged.
        int result = int.Parse(json["code"].ToString());
        if (result != 0) return;
        MonoSingleton<UIMgr>.GetInst().OpenTopOrMidUI("SignInPanel", UILAYER.MID);
    }
    //设置签到按钮
    private void SetSignInUI()
    {
        // Runs on event 105, which SignInPanel raises when its return button closes it. The label
        // changes only if the button has a child Text.
        Text text = SignInBtn.GetComponentInChildren<Text>();
        if (text != null)
        {
            text.text = "已签到";
        }
    }
    //获取科目
    private void InitSubjectItem()
    {
        // A grade id of "-1" is replaced by TotalGradeID for either source of the id. Example: a
        // guest whose m_strGradeID is "-1" requests categories with "null".
        string gradeId = CUserInfoManager.instance.m_LoginStatus?
            CUserInfoManager.instance.m_InitializeInfo.m_GradeId:
                CUserInfoManager.instance.m_UserInfo.m_strGradeID;

        if (CUserInfoManager.instance.m_LoginStatus)
        {
            if (CUserInfoManager.instance.m_InitializeInfo.m_GradeId == "-1")
            {
                gradeId = TotalGradeID;
            }
        }
        else if(CUserInfoManager.instance.m_UserInfo.m_strGradeID == "-1")
        {
            gradeId = TotalGradeID;
        }
           
        Singleton<PostMgr>.GetInst().GetCategoryList(gradeId, ResolverCategoryList);
    }
    //返回科目数据
    private void ResolverCategoryList(JsonData json)
    {
        // A nonzero code or an empty data array returns without touching subjectInfoList or
        // building subjects.
        int result = int.Parse(json.TryParse("code"));
        if (result != 0)
        {
            Debug.LogError("ResolcerCategoryList Error!");
            return;
        }
        int index = json["data"].Count;
        if(index <= 0) 
        {
            Debug.LogWarning("ResolcerCategoryList has no data");
            return;
        }
        List<CSubjectInfo> datas = new List<CSubjectInfo>();
        for (int i = 0; i < index; i++)
        {
            // A field whose text fails to parse is left at 0 by int.TryParse.
            CSubjectInfo tempInfo = new CSubjectInfo();

            int.TryParse(json["data"][i].TryParse("Id"), out tempInfo.m_nSubjectID);

            tempInfo.m_strSubjectName = json["data"][i].TryParse("Name");
            int.TryParse(json["data"][i].TryParse("CountBook"), out tempInfo.m_BookCount);

            int.TryParse(json["data"][i].TryParse("BookNodesCount"), out tempInfo.m_KnowledgeCount);
            datas.Add(tempInfo);
        }

        // Find returns null for a name that is absent; such names are skipped, and subjects with
        // other names are not shown.
        string[] tempNames = {"化学", "科学", "物理", "历史", "地理", "体育"};
        // The resulting order follows tempNames, not the server order. If two entries share a
        // listed name, only the first one is taken.
        for(int i = 0; i < tempNames.Length; i++)
        {
            CSubjectInfo tempInfo = datas.Find(info=>info.m_strSubjectName == tempNames[i]);
            if (tempInfo == null) continue;
            datas.Remove(tempInfo);
            subjectInfoList.Add(tempInfo);
        }
        // subjectInfoList is appended to here, not cleared, so callers clear it before sending the
        // request.
        CreateSubjects();
    }

    //创建科目组件
    private void CreateSubjects()
    {
        // A current subject id of 0 or less falls back to the first filtered subject.
        if (CUserInfoManager.instance.m_CurrSubjectID <= 0)
        {
             CUserInfoManager.instance.m_CurrSubjectID = subjectInfoList[0].m_nSubjectID;
        }
        
        // pageSubject builds its pages only on its first InitSubject call. SelectDefault then
        // selects the item whose id matches m_CurrSubjectID.
        pageSubject.InitSubject(subjectInfoList.ToArray());
        pageSubject.SelectDefault();
    }

    //通过网络加载相应数据
    private void InitBookInfo(string gradeId , int subjectId)
    {
        Singleton<PostMgr>.GetInst().GetHomeBookList(gradeId,subjectId, ResolverBookList);
    }
    //返回书本数据
    private void ResolverBookList(JsonData json)
    {
        int result = int.Parse(json.TryParse("code"));
        if (result != 0)
        {
            Debug.LogError("ResolverSubjects Error!");
            return;
        }

        // The previous response is discarded and each data entry becomes one HomePageBookInfo. An
        // empty array leads CreateBooks to its empty layout.
        bookInfoList.Clear();
        int index = json["data"].Count;
        for (int i = 0; i < index; i++)
        {
            HomePageBookInfo tempInfo = json["data"][i].GetHomePageBookInfo();
            bookInfoList.Add(tempInfo);
        }

        CreateBooks();
    }
    //创建书本组件 
    private void CreateBooks()
    { 
        // Resets the view and returns every existing item to the pool, walking bookItemList
        // backwards, before the new books are placed.
        Btn_GotoTop.gameObject.SetActive(false);
        ScrollRect.verticalNormalizedPosition = 1.0f;

        for (int i = bookItemList.Count - 1; i >= 0; i--)
        {
            bookItemPool.Free(bookItemList[i]);
        }
        bookItemList.Clear();
        SetEditorBook(false);

        int bookCount = bookInfoList.Count;
        // With no books, the bottom block sits one row down and the content size is zeroed.
        if (bookCount <= 0)
        {
            BottomTrans.anchoredPosition = new Vector2(0, -bookHeight);
            Content.sizeDelta = Vector2.zero;
            return;
        }
        
        for (int i = 0; i < bookCount; i++)
        {
            // An item the pool cannot supply is skipped, while the layout below still counts
            // bookCount.
            HomePageBookItem tempItem = bookItemPool.Allocate();
            if (tempItem != null)
            {
                tempItem.cachedRactTrans.SetParent(HomePageBookContainer, false);
                // Each book gets the current subject, found by id; GetSubjectByID gives null when
                // that id is not in subjectInfoList.
                tempItem.Init(GetSubjectByID(CUserInfoManager.instance.m_CurrSubjectID),bookInfoList[i]);
                bookItemList.Add(tempItem);
            }
        }

        // An odd count is rounded up so the EditorBook filler completes the last row. Example: 5
        // books become 6, giving 3 rows, so BottomTrans moves to -2208 and the content height is
        // 2208 + bottomHeight + 200. With 4 books there are 2 rows and no filler.
        int tempCount = bookCount;
        if (tempCount % columBookCount == 1)
        {
            tempCount += 1;
            SetEditorBook(true);
        }

        int rowCount = tempCount / columBookCount;
        BottomTrans.anchoredPosition = new Vector2(0, -bookHeight * rowCount);

        Vector2 sizeDelta = Content.sizeDelta;
        var topOffset = 200f;
        sizeDelta.y = (bookHeight * rowCount) + bottomHeight + topOffset;
        Content.sizeDelta = sizeDelta;
    }

    /// <summary>
    /// Moves the filler between the grid container and BookPool, so it sits in the grid only while
    /// active.
    /// </summary>
    private void SetEditorBook(bool isActive)
    {
        if (isActive)
        {
            EditorBook.transform.SetParent(HomePageBookContainer);
            EditorBook.SetActive(true);
        }
        else
        {
            EditorBook.transform.SetParent(BookPool);
            EditorBook.SetActive(false);
        }
    }

    //通过ID获取科目
    private CSubjectInfo GetSubjectByID(int subID)
    {
        // Linear search that returns the first subject with a matching id, or null.
        CSubjectInfo info = null;
        for (int i = 0; i < subjectInfoList.Count; i++)
        {
            if (subID == subjectInfoList[i].m_nSubjectID)
            {
                info = subjectInfoList[i];
                break;
            }
        }    
        return info;
    }

    //更新年级科目
    private void UpdateBook(int subjectId)
    {
        // Runs on event 106. The subject pager first resets every item whose id differs from
        // subjectId. Books are then requested for the grade resolved as in InitSubjectItem and for
        // CUserInfoManager.instance.m_CurrSubjectID.
        pageSubject.UpdateBook(subjectId);

        string gradeId = CUserInfoManager.instance.m_LoginStatus? 
            CUserInfoManager.instance.m_InitializeInfo.m_GradeId : CUserInfoManager.instance.m_UserInfo.m_strGradeID;

        if (CUserInfoManager.instance.m_LoginStatus)
        {
            if (CUserInfoManager.instance.m_InitializeInfo.m_GradeId == "-1")
            {
                gradeId = TotalGradeID;
            }
        }
        else if(CUserInfoManager.instance.m_UserInfo.m_strGradeID == "-1")
        {
            gradeId = TotalGradeID;
        }

        InitBookInfo(gradeId, CUserInfoManager.instance.m_CurrSubjectID);
    }

    //更新 科目 年级
    private void ChangeGradeUpdateBookAndKonwledge(string gradeId)
    {
        // Runs on event 107. Subjects are re-requested from scratch with the grade held in
        // CUserInfoManager, then the grade label is refreshed.
        subjectInfoList.Clear();
        InitSubjectItem();

        UpdateGradeUI();
    }

    private void InitAdGroup()
    {
        // Ads are requested only while the ad pager exists and has not yet been built.
        if (adGroup != null && !adGroup.HasInit())
        {
            //获取广告
            Singleton<PostMgr>.GetInst().GetAdGroup(1, 10, 1, ResolverAdGroup);
        }
    }

    private void ResolverAdGroup(JsonData json)
    {
        int result = int.Parse(json.TryParse("code"));
        if (result != 0)
        {
            Debug.LogError("ResolverAdGroup Error");
            return;
        }
        // Each row contributes its Url, even an empty one. InitGroup creates one slot per entry
        // and ignores every call after its first.
        List<string> urlList = new List<string>();
        int index = json["data"]["rows"].Count;
        for (int i = 0; i < index; i++)
        {
            string url = json["data"]["rows"][i].TryParse("Url");
            urlList.Add(url);
        }

        adGroup.InitGroup(urlList);
    }

    //ScrollRect 滚动
    private void OnScrollRectUpdate(Vector2 pos)
    {
        // The rule applies only to content taller than 2000. The button then shows once the
        // position drops below 0.75, that is, once the view has scrolled past the top quarter of
        // the range. For shorter content the button keeps whatever state it had.
        if (Content.sizeDelta.y > 2000)
        {
            SetGoActive(Btn_GotoTop, ScrollRect.verticalNormalizedPosition < 0.75f);
        }
    }

    private void SetGoActive(Component com, bool value = false)
    {
        com.gameObject.SetActive(value);
    }

    private void OnDestroy()
    {
        Singleton<EventMgr>.GetInst().RemoveEventListener(105, SetSignInUI);
        Singleton<EventMgr>.GetInst().RemoveEventListener<int>(106, UpdateBook);
        Singleton<EventMgr>.GetInst().RemoveEventListener<string>(107, ChangeGradeUpdateBookAndKonwledge);
    }

    /// <summary>
    /// Logs out. It raises event 304, replaces the user info with a new object, clears the login
    /// flag and the stored token, releases all panels, and raises event 203 with 0 as the login
    /// button does.
    /// </summary>
    public void Exit()
    {
        Singleton<EventMgr>.GetInst().EventTrigger(304);
        CUserInfoManager.instance.m_UserInfo = new CUserInfo();
        CUserInfoManager.instance.m_LoginStatus = false;
        CXMLInfoManager.instance.UpdateTokenXMLInfo("");
        MonoSingleton<UIMgr>.GetInst().ReleaseAllPanel();
        Singleton<EventMgr>.GetInst().EventTrigger<int>(203, 0);
    }
}
