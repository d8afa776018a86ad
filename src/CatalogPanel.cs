/*
 * Drives a book detail panel with two switchable sections, a chapter catalog and an illustrated
 * introduction, plus add-to-cart and buy actions. Init binds controls, wires button and toggle
 * listeners, builds item pools and a reusable slide tween. Each OnEnter frees everything from the
 * previous visit, then requests the current book's info and, when logged in, the cart list. The
 * book reply fills texts and banner, keeps the published chapters, and builds one pooled title and
 * one pooled content page per chapter, whose two paged scroll views are linked to each other.
 * Heights of the nested rects are recomputed after short delays so they are measured after layout.
 */
using DG.Tweening;
using LitJson;
using ObjectPoolSystem;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CatalogPanel : BasePanel
{
    //公有获取控件区域
    private ScrollRect m_SRect_All;
    private RectTransform m_Rect_All;
    private Text m_Txt_BookName;
    private Text m_Txt_Descr;
    private Toggle m_Tog_Intro;
    private Toggle m_Tog_Catalog;
    private RectTransform m_Rect_Intro;
    private Text m_Txt_Book1;
    private Text m_Txt_Book2;
    private Image m_Img_Banner;
    private RectTransform m_Rect_Descr;
    private RectTransform m_Rect_Catalog;
    private ScrollRect m_SRect_Chapter;
    private RectTransform m_Rect_ChapterContent;
    private ScrollRect m_SRect_LAndP;
    private RectTransform m_Rect_LAndPContent;
    private RectTransform m_Rect_Bot;
    private Button m_Btn_AddBag;
    private Button m_Btn_Buy;
    private Text m_Txt_BtnBuy;
    private Button m_Btn_Added;
    private Button m_Btn_Back;
    private RectTransform m_Rect_Pool;
    private Button m_Btn_ToTop;
    //Res
    [SerializeField] List<Sprite> spritelist = new List<Sprite>();

    /// <summary>
    /// Holds only chapters whose Published flag is set; title i and content page i are both built
    /// from entry i.
    /// </summary>
    private List<ChapterInfo> m_ChapterInfos = new List<ChapterInfo>(20);
    /// <summary>
    /// GameObjects handed back by lesson items through AddToTargets; ClearTargets destroys them
    /// instead of returning them to a pool.
    /// </summary>
    private List<GameObject> m_Targets = new List<GameObject>(64);
    private List<ChapterTitle> m_ChapterTitles = new List<ChapterTitle>(20);
    private List<ChapterContent> m_ChapterContents = new List<ChapterContent>(20);
    private List<IntroItem> m_IntroItems = new List<IntroItem>(5);
    [SerializeField] List<LessonItem> m_LessonItems = new List<LessonItem>(50);
    /// <summary>
    /// -1 means the current book was not found in the cart; it is set to the matching cart entry's
    /// Id when it is.
    /// </summary>
    [SerializeField] int m_BookShopCarId = -1;

    private ObjectPoolSystem.CObjectPoolManager<ChapterTitle> m_ChapterTitlePool;
    private ObjectPoolSystem.CObjectPoolManager<ChapterContent> m_ChapterContentPool;
    private ObjectPoolSystem.CObjectPoolManager<IntroItem> m_IntroItemPool;
    private ObjectPoolSystem.CObjectPoolManager<LessonItem> m_LessonItemPool;


    //预设
    public ChapterTitle m_ChapterTitle;
    public ChapterContent m_ChapterContent;
    public IntroItem m_IntroItem;
    public LessonItem m_lessonItem;

    SRectPageScale m_SRectPageScale;
    SRectPage m_SRectPage;
    ShopBookItem m_SbookItem;
    float m_BookPrice;
    /// <summary>
    /// Image list from the last book reply, kept so the intro toggle can rebuild its pictures each
    /// time it turns on.
    /// </summary>
    JsonData bookImages;

    /// <summary>
    /// Chapter page to open when chapters are next built; set by the GetCatNowPage event and reset
    /// to 0 by the back button.
    /// </summary>
    private int pageSize;
    private void GetBindComponents(GameObject go)
    {

        ComponentAutoBindTool goBindTool = go.GetComponent<ComponentAutoBindTool>();

        // Each index must match the slot order on the ComponentAutoBindTool; a mismatched index
        // binds the wrong control.
        m_SRect_All = goBindTool.GetBindComponent<ScrollRect>(0);
        m_Rect_All = goBindTool.GetBindComponent<RectTransform>(1);
        m_Txt_BookName = goBindTool.GetBindComponent<Text>(2);
        m_Txt_Descr = goBindTool.GetBindComponent<Text>(3);
        m_Tog_Catalog = goBindTool.GetBindComponent<Toggle>(4);
        m_Tog_Intro = goBindTool.GetBindComponent<Toggle>(5);
        m_Rect_Intro = goBindTool.GetBindComponent<RectTransform>(6);
        m_Txt_Book1 = goBindTool.GetBindComponent<Text>(7);
        m_Txt_Book2 = goBindTool.GetBindComponent<Text>(8);
        m_Img_Banner = goBindTool.GetBindComponent<Image>(9);
        m_Rect_Descr = goBindTool.GetBindComponent<RectTransform>(10);
        m_Rect_Catalog = goBindTool.GetBindComponent<RectTransform>(11);
        m_SRect_Chapter = goBindTool.GetBindComponent<ScrollRect>(12);
        m_Rect_ChapterContent = goBindTool.GetBindComponent<RectTransform>(13);
        m_SRect_LAndP = goBindTool.GetBindComponent<ScrollRect>(14);
        m_Rect_LAndPContent = goBindTool.GetBindComponent<RectTransform>(15);
        m_Rect_Bot = goBindTool.GetBindComponent<RectTransform>(16);
        m_Btn_AddBag = goBindTool.GetBindComponent<Button>(17);
        m_Btn_Buy = goBindTool.GetBindComponent<Button>(18);
        m_Txt_BtnBuy = goBindTool.GetBindComponent<Text>(19);
        m_Btn_Added = goBindTool.GetBindComponent<Button>(20);
        m_Btn_Back = goBindTool.GetBindComponent<Button>(21);
        m_Rect_Pool = goBindTool.GetBindComponent<RectTransform>(22);
        m_Btn_ToTop = goBindTool.GetBindComponent<Button>(23);

    }
    public override void Init()
    {
        GetBindComponents(this.gameObject);
        RegisterUIEvents();

        // The pools are created before any OnEnter builds chapters; the intro pool passes 5 and 10
        // instead of the defaults 10 and 15.
        m_ChapterTitlePool = InitPool(m_ChapterTitlePool, m_ChapterTitle, m_Rect_Pool.gameObject, "ChapterTitle");
        m_ChapterContentPool = InitPool(m_ChapterContentPool, m_ChapterContent, m_Rect_Pool.gameObject, "ChapterContent");
        m_IntroItemPool = InitPool(m_IntroItemPool, m_IntroItem, m_Rect_Pool.gameObject, "IntroItem", 5, 10);


        m_SRectPageScale = m_SRect_Chapter.GetComponent<SRectPageScale>();
        m_SRectPage = m_SRect_LAndP.GetComponent<SRectPage>();
        // Auto-kill is off and the tween starts paused so OnEnter and OnExit can replay this one
        // tween forward and backward on every visit.
        Tweener tween = thisRect.DOLocalMove(Vector3.zero, 0.3f);
        tween.SetEase(Ease.InOutQuad);
        tween.SetAutoKill(false);
        tween.Pause();

        // Each listener added here is removed with the same method in OnDestroy.
        Singleton<EventMgr>.GetInst().AddEventListener(EventID.SetPanelCatalogLandPSize, SetLandPSize);
        Singleton<EventMgr>.GetInst().AddEventListener<bool>(EventID.BookTogIn, TogIn);
        Singleton<EventMgr>.GetInst().AddEventListener<int>(EventID.GetCatNowPage, SetPageSize);
    }
    /// <summary>
    /// Setting isOn raises the catalog toggle's listener when the value changes, so this switches
    /// sections about 10 ms after the event.
    /// </summary>
    async void TogIn(bool value)
    {
        await Task.Delay(10);
        m_Tog_Catalog.isOn = value;
    }
    /// <summary>
    /// 初始化预设池
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="pool"></param>
    /// <param name="t">获得的预设组件</param>
    /// <param name="go">预设池的对象</param>
    /// <param name="poolName"></param>
    /// <param name="min"></param>
    /// <param name="max"></param>
    /// <returns></returns>
    ObjectPoolSystem.CObjectPoolManager<T> InitPool<T>(ObjectPoolSystem.CObjectPoolManager<T> pool, T t, GameObject go, string poolName, int min = 10, int max = 15) where T : Component
    {
        // The incoming pool argument is replaced, so callers must store the returned pool.
        pool = new ObjectPoolSystem.CObjectPoolManager<T>();
        pool.InitUIPool(t, min, max, go, poolName);
        return pool;
    }
    void RegisterUIEvents()
    {
        //返回
        m_Btn_Back.onClick.AddListener(async () =>
        {
            // The 300 ms wait matches the 0.3 s slide tween, so panels are released after the
            // slide back has played.
            thisRect.DOPlayBackwards();
            await Task.Delay(300);
            MonoSingleton<UIMgr>.GetInst().ReleaseAllPanel();
            MonoSingleton<UIMgr>.GetInst().PushPanel(PanelPlantformName.HomePanelStr);
            // Resetting the page makes the next visit open at chapter 0.
            pageSize = 0;
            Singleton<DataRecordPoint>.GetInst().StartRecord(eDataRecordPageType.课本详情界面, "退出课本详情");
        });
        m_Tog_Catalog.onValueChanged.AddListener((bool value) =>
        {
            if (value)
            {
                // SetLandPSize waits about 20 ms before measuring, so it runs after the catalog
                // section is activated below.
                SetLandPSize();
            }
            SetGoActive(m_Rect_Catalog, value);
            SetGoActive(m_Rect_Intro, !value);

            // Both pagers go to page 0, since the default length 0 clamps any page to 0; any
            // exception thrown here is ignored.
            try
            {
                m_SRectPageScale.GetComponent<ScrollRect>().horizontalNormalizedPosition = 0.001f;
                GetCurrLandPos(0);
            }
            catch
            {

            }
        });
        m_Tog_Intro.onValueChanged.AddListener((bool value) =>
        {
            if (value)
            {
                // Intro pictures are rebuilt every time this toggle turns on; the previous set is
                // returned to the pool first, and ClearAllRes in OnEnter frees them as well.
                Free(m_IntroItems, m_IntroItemPool);
                SetImages(bookImages);
                // SetIntroSize waits 80 ms before measuring, so the new items are laid out first.
                SetIntroSize();
            }
            SetGoActive(m_Rect_Catalog, !value);
            SetGoActive(m_Rect_Intro, value);
        });


        m_Btn_AddBag.onClick.AddListener(() =>
        {
            //加入书包的网络请求
            Singleton<PostMgr>.GetInst().AddCart(CUserInfoManager.instance.m_CurrBID, (json) =>
            {

                m_Btn_AddBag.interactable = false;
                // The code is compared as a string; any value other than "0" shows the server
                // message and keeps the add button.
                if (json.TryParse("code") != "0")
                {
                    MonoSingleton<CommonTips>.GetInst().ShowTips(string.Format("添加失败：{0}", json.TryParse("message")));
                }
                else
                {
                    // The added button replaces the add button, the same state OnEnter sets when
                    // the book is already in the cart.
                    SetGoActive(m_Btn_Added, true);
                    SetGoActive(m_Btn_AddBag, false);
                }
                m_Btn_AddBag.interactable = true;
                Singleton<DataRecordPoint>.GetInst().StartRecord(eDataRecordPageType.课本详情界面, "加入书包_" + m_Txt_BookName.text);
            });

        });
        m_Btn_Buy.onClick.AddListener(() =>
        {
            // The order is rebuilt for this single book: previous cart IDs and books are cleared,
            // then the price, the book item from the book reply and a count of one are set.
            CUserInfoManager.instance.m_OrderInfo.m_StrShopCarID.Clear();
            CUserInfoManager.instance.m_DicBookInfo.Clear();

            CUserInfoManager.instance.m_OrderInfo.m_OrderPrice = m_BookPrice.ToString();
            CUserInfoManager.instance.m_DicBookInfo.Add(m_SbookItem);
            CUserInfoManager.instance.m_OrderInfo.StrBookOrderNum = "1";

            CUserInfoManager.instance.isOrderEnterPay = false;
            MonoSingleton<UIMgr>.GetInst().OpenTopOrMidUI(PanelPlantformName.PayBatchPanelStr, UILAYER.MID);
        });
        m_Btn_Added.onClick.AddListener(() =>
        {
            //进入购物车Panel
            Singleton<EventMgr>.GetInst().EventTrigger(EventID.自动操作游戏, 1);
        });


        m_Btn_ToTop.onClick.AddListener(() =>
        {
            m_SRect_All.verticalNormalizedPosition = 1;
        });
        m_SRect_All.onValueChanged.AddListener((Vector2 a) =>
        {
            // The to-top button is only updated when the content is more than 200 px taller than
            // the screen; then it shows once the view scrolls below 0.75, where 1 is the top.
            if (m_Rect_All.sizeDelta.y > Screen.height + 200)
            {
                SetGoActive(m_Btn_ToTop, m_SRect_All.verticalNormalizedPosition < 0.75f);
            }
        });


        AddTogAnimation(m_Tog_Catalog.gameObject);
        AddTogAnimation(m_Tog_Intro.gameObject);
    }

    public void AddTogAnimation(GameObject go)
    {
        UIEventListener.Bind(go).onPointerDown += delegate (BaseEventData pointer)
        {
        };
    }
    public override void OnEnter()
    {
        base.OnEnter();
        // Replays the paused slide tween created in Init.
        thisRect.DOPlayForward();
        // Returns the last visit's pooled items and destroys its targets before new ones are
        // built.
        ClearAllRes();

        m_BookShopCarId = -1;

        m_BookPrice = 0;
        m_SRect_All.verticalNormalizedPosition = 1;
        m_Btn_ToTop.gameObject.SetActive(false);
        m_Img_Banner.sprite = null;

        //内容初始化
        m_Tog_Catalog.isOn = true;
        SetGoActive(m_Rect_Catalog, true);
        SetGoActive(m_Rect_Intro, false);
        // A null info fills the texts from a default BookInfo until the reply arrives.
        SetAllText(null);

        SetGoActive(m_Btn_AddBag, true);
        SetGoActive(m_Btn_Added, false);

        // Captured so the cart reply compares against the book requested here.
        int nowCurBid = CUserInfoManager.instance.m_CurrBID;

        Singleton<PostMgr>.GetInst().GetBookInfo(nowCurBid, (json) =>
        {
            // int.Parse throws if the code is not numeric; a nonzero code shows the message and
            // builds nothing.
            if (int.Parse(json.TryParse("code")) != 0)
            {
                MonoSingleton<CommonTips>.GetInst().ShowTips(string.Format("请求书本信息：{0}", json.TryParse("message")));
                return;
            }
            BookInfo info = json["data"].GetBookInfo();
            SetBanner(info.CategoryName);

            // The order price sent by the buy button is the book's OldPrice.
            m_BookPrice = info.OldPrice;
            m_SbookItem = new ShopBookItem(info.Name, info.Name, "", info.CategoryName);

            SetAllText(info);
            bookImages = info.BookImages;//轮播图片
            int a = info.Chapter.Count;
            for (int i = 0; i < a; i++)
            {
                ChapterInfo cInfo = info.Chapter[i].GetChapterInfo();
                // Unpublished chapters are dropped, so chapter indices count published ones only.
                if (cInfo.Published)
                {
                    m_ChapterInfos.Add(cInfo);
                }
            }
            CreateAllChapter();

        });
        // Only logged-in users have their cart checked; the first entry whose BookId equals the
        // requested book stores its Id and swaps the add button for the added button.
        if (CUserInfoManager.instance.m_LoginStatus)
        {
            Singleton<PostMgr>.GetInst().GetCartList((json) =>
            {
                if (int.Parse(json.TryParse("code")) != 0)
                {
                    Debug.Log("Shop Car No data");
                    MonoSingleton<CommonTips>.GetInst().ShowTips(json.TryParse("message"));
                    return;
                }
                int a = json["data"].Count;

                for (int i = 0; i < a; i++)
                {
                    int bid = int.Parse(json["data"][i].TryParse("BookId"));
                    JsonData data = json["data"][i];
                    if (nowCurBid == bid)
                    {
                        m_BookShopCarId = int.Parse(data.TryParse("Id"));
                        SetGoActive(m_Btn_AddBag, false);
                        SetGoActive(m_Btn_Added, true);
                        break;
                    }
                }
            });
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
        // Plays the slide back and hides the catalog; pooled items stay allocated until the next
        // OnEnter's ClearAllRes.
        SetGoActive(m_Rect_Catalog, false);
    }

    void ClearAllRes()
    {
        Free(m_ChapterTitles, m_ChapterTitlePool);
        Free(m_ChapterContents, m_ChapterContentPool);
        Free(m_IntroItems, m_IntroItemPool);
        Free(m_LessonItems, m_LessonItemPool);
        ClearTargets();
        m_ChapterInfos.Clear();
    }
    /// <summary>
    /// Returns every element to the pool from last to first, then empties the list; an empty list
    /// is just cleared.
    /// </summary>
    void Free<T>(List<T> t, CObjectPoolManager<T> pool) where T : Component
    {
        int a = t.Count;
        if (a > 0)
        {
            for (int i = a - 1; i >= 0; i--)
            {
                pool.Free(t[i]);
            }
        }
        t.Clear();
    }
    void ClearTargets()
    {
        for (int i = m_Targets.Count - 1; i >= 0; i--)
        {
            Destroy(m_Targets[i]);
        }
        m_Targets.Clear();
    }
    void SetAllText(BookInfo info)
    {
        if (info == null)
        {
            info = new BookInfo();
        }
        SetText(m_Txt_BookName, info.Name);
        SetText(m_Txt_Descr, info.ShortDescription);
        SetText(m_Txt_Book1, info.CategoryName);
        SetText(m_Txt_Book2, info.CategoryName);
        // The buy label shows OldPrice, the same value m_BookPrice sends with an order.
        SetText(m_Txt_BtnBuy, string.Format("购买课本（¥: {0}元）", info.OldPrice.ToString()));
    }
    void SetText(Text text_, string s)
    {
        text_.text = s;
    }
    void SetBanner(string categoryName)
    {
        // Six category names map to spritelist entries 0 to 5, so the list needs at least six
        // sprites; any other name leaves the banner as OnEnter left it, null.
        switch (categoryName)
        {
            case "地理":
                m_Img_Banner.sprite = spritelist[0];
                break;
            case "化学":
                m_Img_Banner.sprite = spritelist[1];
                break;
            case "科学":
                m_Img_Banner.sprite = spritelist[2];
                break;
            case "历史":
                m_Img_Banner.sprite = spritelist[3];
                break;
            case "体育":
                m_Img_Banner.sprite = spritelist[4];
                break;
            case "物理":
                m_Img_Banner.sprite = spritelist[5];
                break;
        }

    }
    /// <summary>
    /// Chapter i gets a title under the chapter strip and a content page under the lesson area, so
    /// title and page indices line up.
    /// </summary>
    private void CreateAllChapter()
    {
        for (int i = 0; i < m_ChapterInfos.Count; i++)
        {
            ChapterTitle t = m_ChapterTitlePool.Allocate();
            t.transform.SetParent(m_Rect_ChapterContent);
            t.InitChapterTitle(m_ChapterInfos[i], i);
            m_ChapterTitles.Add(t);

            ChapterContent content = m_ChapterContentPool.Allocate();
            content.transform.SetParent(m_Rect_LAndPContent);
            content.InitChapterContent(m_ChapterInfos[i], i, AddToTargets);
            m_ChapterContents.Add(content);
        }
        // Each pager is given the other's ScrollToPage, which links the two views.
        m_SRectPageScale.Init(m_SRectPage.ScrollToPage);
        m_SRectPage.Init(m_SRectPageScale.ScrollToPage);
        SetLandPSize();
        // Example: pageSize 7 with 5 chapters clamps to 5; pageSize 2 opens page 2.
        GetCurrLandPos(pageSize, m_ChapterInfos.Count);
    }
    void GetCurrLandPos(int page, int length = 0)
    {
        // With the default length 0 every page clamps to 0.
        page = Mathf.Clamp(page, 0, length);
        m_SRectPage.ScrollToPage(page);
        m_SRectPageScale.ScrollToPage(page);
    }
    void SetPageSize(int nowPage)
    {
        pageSize = nowPage;
    }
    /// <summary>
    /// Passed to each ChapterContent, which hands it on to its lesson items.
    /// </summary>
    void AddToTargets(GameObject go)
    {
        m_Targets.Add(go);
    }
    void SetImages(JsonData data)
    {
        if (data == null || data.Count <= 0)
        {
            return;
        }
        // Each entry's Url is given to a pooled item, along with SetIntroSize and GetSprite as
        // callbacks.
        for (int i = 0; i < data.Count; i++)
        {
            IntroItem a = m_IntroItemPool.Allocate();
            a.transform.SetParent(m_Rect_Descr.transform);
            a.InitIntroItem(data[i]["Url"].ObjToString(), SetIntroSize, GetSprite);
            // SetParent keeps the world scale by default, so the local scale is reset to one.
            a.transform.localScale = Vector3.one;
            m_IntroItems.Add(a);
        }
    }
    async void SetLandPSize()
    {
        // The delay lets the content's children be placed before the layout is forced and
        // measured.
        await Task.Delay(20);
        LayoutRebuilder.ForceRebuildLayoutImmediate(m_Rect_LAndPContent);
        float a = m_Rect_LAndPContent.sizeDelta.y;
        m_SRect_LAndP.GetComponent<RectTransform>().sizeDelta = new Vector2(GetSizeDelta(m_SRect_LAndP).x, a);


        // Example: a chapter strip 300 high and lesson content 1200 high give a catalog 1500 high
        // and a scroll content 2500 high.
        float v = GetSizeDelta(m_SRect_Chapter).y + a;
        m_Rect_Catalog.sizeDelta = new Vector2(m_Rect_Catalog.sizeDelta.x, v);
        m_Rect_All.sizeDelta = new Vector2(m_Rect_All.sizeDelta.x, v + 1000);
    }
    async void SetIntroSize()
    {
        await Task.Delay(80);
        // 180 * 13 is 2340; a shorter description leaves the intro and scroll heights unchanged,
        // while a height of 3000 sets both to 3000.
        if (m_Rect_Descr.sizeDelta.y < 180 * 13)
        {
            return;
        }
        float a = m_Rect_Descr.sizeDelta.y;
        m_Rect_Intro.sizeDelta = new Vector2(m_Rect_Intro.sizeDelta.x, a);
        m_Rect_All.sizeDelta = new Vector2(m_Rect_All.sizeDelta.x, a);
    }
    Vector2 GetSizeDelta(UIBehaviour ui)
    {
        return ui.GetComponent<RectTransform>().sizeDelta;
    }
    #region 图片池
    /// <summary>
    /// sprite缓存池
    /// </summary>
    private Dictionary<string, Sprite> m_SpritePool;
    #region spritePool
    void SetGoActive(Component com, bool value = false)
    {
        com.gameObject.SetActive(value);
    }
    /// <summary>
    /// Looks up the cache, created on first use; a missing key or a destroyed sprite counts as a
    /// miss.
    /// </summary>
    Sprite GetSprite(string url)
    {
        Sprite sprite_;

        if (m_SpritePool == null)
        {
            m_SpritePool = new Dictionary<string, Sprite>();
        }
        m_SpritePool.TryGetValue(url, out sprite_);
        if (sprite_ == null)
        {
            m_SpritePool.Remove(url);
            // On success the callback caches the sprite under its url; the value returned on a
            // miss is whatever the callback has assigned before GetSprite returns.
            Singleton<NetworkMgr>.GetInst().GetSprite(url, (bool isSuccess, string msg, Sprite sprite) =>
            {
                if (isSuccess)
                {
                    sprite_ = sprite;
                    m_SpritePool.Add(url, sprite_);
                }
            });
            return sprite_;
        }
        return sprite_;
    }

    /// <summary>
    /// Only drops cached references; the sprites themselves are not destroyed here.
    /// </summary>
    void ClearAllSprite()
    {
        if (m_SpritePool != null)
            m_SpritePool.Clear();
    }
    #endregion
    #endregion

    /// <summary>
    /// Same category-to-index mapping as SetBanner, with 0 for any other name.
    /// </summary>
    int GetVideoPathIndex(string categoryName)
    {
        switch (categoryName)
        {
            case "地理":
                return 0;
            case "化学":
                return 1;
            case "科学":
                return 2;
            case "历史":
                return 3;
            case "体育":
                return 4;
            case "物理":
                return 5;
            default:
                return 0;
        }
    }
    private void OnDestroy()
    {
        ClearAllSprite();
        Singleton<EventMgr>.GetInst().RemoveEventListener(EventID.SetPanelCatalogLandPSize, SetLandPSize);
        Singleton<EventMgr>.GetInst().RemoveEventListener<bool>(EventID.BookTogIn, TogIn);
        Singleton<EventMgr>.GetInst().RemoveEventListener<int>(EventID.GetCatNowPage, SetPageSize);
    }
}
