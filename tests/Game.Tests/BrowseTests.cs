using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using StandIn;
using StandIn.Server;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Steps of the browsing and shop tests: reaching the home page as a guest or logged in, finding
/// and clicking one of several objects of the same name, and searching.
/// </summary>
public static class BrowseSteps
{
    public const string Bot = "GameManager/UIRoot/Bot/";
    public const string Mid = "GameManager/UIRoot/Mid/";
    public const string Top = "GameManager/UIRoot/Top2/";
    public const string Home = Bot + "HomePanel";
    public const string Tab = "GameManager/UIRoot/DontDestroy/TabPanel";

    /// <summary>Boots to the home page as a guest and waits for its books.</summary>
    public static void HomeAsGuest()
    {
        World.BootToHome();
        Assert.True(World.Until(() => Books().Count > 0));
    }

    /// <summary>
    /// Boots to the home page logged in with the phone (its user made in the server's data if
    /// missing, as a first login makes it) and returns the session's token.
    /// </summary>
    public static string HomeLoggedIn(string phone)
    {
        World.User(phone, create: true);
        World.BootToHome(phone);
        CUserInfoManager.instance.m_UserInfo.StrPhoneNumber = phone;
        // Waits for the book grid of the first subject: it sets the content's height (2000 in the prefab).
        Assert.True(World.Until(() => CUserInfoManager.instance.m_InitializeInfo.m_GradeId != null && World.Shown(Home)
            && World.Find(Home + "/Scroll/Content").GetComponent<RectTransform>().sizeDelta.y != 2000));
        return CUserInfoManager.instance.m_UserInfo.m_Token;
    }

    /// <summary>The active objects under path's object that are named name, in hierarchy order.</summary>
    public static List<GameObject> All(string path, string name) =>
        World.Find(path).GetComponentsInChildren<Transform>().Where(t => t.name == name).Select(t => t.gameObject).ToList();

    /// <summary>The one among objects whose texts include text.</summary>
    public static GameObject WithText(IEnumerable<GameObject> objects, string text) =>
        objects.First(go => go.GetComponentsInChildren<Text>().Any(t => t.text == text));

    /// <summary>A click (press and release) on this very object.</summary>
    public static void Click(GameObject go)
    {
        Pointer.Click(go);
        World.Settle();
    }

    /// <summary>The page in front of the panel stack.</summary>
    public static string Page() => MonoSingleton<UIMgr>.GetInst().TopPanel.name;

    /// <summary>The book cards of the home page.</summary>
    public static List<GameObject> Books() =>
        World.Shown(Home) ? All(Home + "/Scroll/Content/Books", "BookItem") : new List<GameObject>();

    public static List<string> Texts(IEnumerable<GameObject> objects, string child) =>
        objects.Select(go => go.transform.Find(child).GetComponent<Text>().text).ToList();

    /// <summary>The search's results for the key, from the home page.</summary>
    public static void SearchFor(string key)
    {
        World.Input("click " + Home + "/Top/Search");
        World.Input("type " + Bot + "SearchPanel/Top/Input " + key);
        World.Input("click " + Bot + "SearchPanel/Top/Search");
        Assert.True(World.Until(() => World.Shown(Bot + "SearchPanel/Result")));
    }
}

public class BrowseTests
{
    const string Home = BrowseSteps.Home;

    [Fact]
    public void TheHomePageListsTheSubjectsInTheAppsOrderWithTheBooksOfTheFirstAndTheBanner()
    {
        BrowseSteps.HomeAsGuest();

        var subjects = BrowseSteps.All(Home + "/Scroll/Content/Subjects/Content", "Subject");
        Assert.Equal(new[] { "化学", "科学", "物理", "历史", "地理", "体育" }, BrowseSteps.Texts(subjects, "Text"));
        Assert.Equal(new[] { "化学（九年级上册）", "化学（九年级下册）" }, BrowseSteps.Texts(BrowseSteps.Books(), "Book"));
        Assert.Equal(new[] { "免费课程", "付费课程" }, BrowseSteps.Texts(BrowseSteps.Books(), "Free"));
        Assert.Equal("学习进度：0/4", BrowseSteps.Texts(BrowseSteps.Books(), "Progress")[0]);
        Assert.False(World.Shown(Home + "/Top/SignIn"));
        Assert.True(World.Until(() => BrowseSteps.All(Home + "/Scroll/Content/AdGroup/Container", "Ad")
            .Count(ad => ad.GetComponent<Image>().sprite != null) == 3));
        // A dot per banner page marks the page shown; a dot's click turns to its page.
        var dots = BrowseSteps.All(Home + "/Scroll/Content/AdGroup/Dots", "Dot");
        Assert.Equal(new[] { "DotOn", "DotOff", "DotOff" }, dots.Select(dot => dot.GetComponent<Image>().sprite.name));
        BrowseSteps.Click(dots[1]);
        Assert.Equal(new[] { "DotOff", "DotOn", "DotOff" }, dots.Select(dot => dot.GetComponent<Image>().sprite.name));
        Assert.Equal(1, World.Find(Home + "/Scroll/Content/AdGroup").GetComponent<SRectPageAdGroup>().currentPage);

        BrowseSteps.Click(BrowseSteps.WithText(subjects, "科学"));
        Assert.True(World.Until(() => BrowseSteps.Texts(BrowseSteps.Books(), "Book").SequenceEqual(new[] { "科学（三年级上册）", "科学（三年级下册）" })));
        Assert.Equal("共2本课本", BrowseSteps.Texts(BrowseSteps.Books(), "ShortDes")[0]);
        Assert.Equal(2, CUserInfoManager.instance.m_CurrSubjectID);
    }

    [Fact]
    public void TheBagAndMyTabsAnswerOnlyAfterLogin()
    {
        BrowseSteps.HomeAsGuest();
        World.Input("click " + BrowseSteps.Tab + "/Tabs/Bag");
        Assert.Equal("HomePanel", BrowseSteps.Page());

        BrowseSteps.HomeLoggedIn("13900000001");
        Assert.True(World.Find(BrowseSteps.Tab + "/Tabs/My").GetComponent<Toggle>().interactable);
        Assert.False(World.Shown(BrowseSteps.Tab + "/Register"));
        World.Input("click " + BrowseSteps.Tab + "/Tabs/Bag");
        Assert.Equal("BookBagPanel", BrowseSteps.Page());
        Assert.False(World.Shown(Home));
        World.Input("click " + BrowseSteps.Tab + "/Tabs/Home");
        Assert.Equal("HomePanel", BrowseSteps.Page());
        Assert.True(World.Shown(BrowseSteps.Tab));
    }

    [Fact]
    public void TheSignInCalendarLightsTheStreakOfTheWeekAndMarksTheHomeButton()
    {
        const string Panel = BrowseSteps.Mid + "SignInPanel";
        BrowseSteps.HomeLoggedIn("13800000001");

        World.Input("click " + Home + "/Top/SignIn");
        Assert.True(World.Until(() => World.Shown(Panel + "/Widget/Days/Day2/Active")));
        Assert.False(World.Shown(Panel + "/Widget/Days/Day3/Active"));
        Assert.Equal(string.Format("{0}年{1}月{2}日", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day), World.Text(Panel + "/Widget/Date"));
        Assert.Equal(TimeHelper.GetWeek(), World.Text(Panel + "/Widget/Week"));
        World.Wait(0.5f);
        Assert.Equal(Vector3.one, World.Find(Panel + "/Widget").transform.localScale);

        World.Input("click " + Panel + "/Widget/Return");
        World.Wait(0.1f);
        Assert.False(World.Shown(Panel));
        Assert.Equal("已签到", World.Text(Home + "/Top/SignIn/Text"));
    }

    [Fact]
    public void EnteringHomeSignsTheUserInOnceADay()
    {
        const string Panel = BrowseSteps.Mid + "SignInPanel";
        BrowseSteps.HomeLoggedIn("13900000201");
        Assert.True(World.Until(() => World.Shown(Panel + "/Widget/Days/Day1/Active")));
        Assert.False(World.Shown(Panel + "/Widget/Days/Day2/Active"));

        World.Input("click " + Panel + "/Widget/Return");
        World.Input("click " + BrowseSteps.Tab + "/Tabs/My");
        World.Input("click " + BrowseSteps.Tab + "/Tabs/Home");
        World.Wait(0.5f);
        Assert.Equal("HomePanel", BrowseSteps.Page());
        Assert.False(World.Shown(Panel));
        Assert.Equal((1, DateTime.Today), World.Server.GetState<SignState>("sign").Streaks["13900000201"]);
    }

    [Fact]
    public void AFullWeekLightsAllSevenDaysAndNoStreakLightsNone()
    {
        const string Panel = BrowseSteps.Mid + "SignInPanel";
        BrowseSteps.HomeLoggedIn("13900000002");
        World.Server.GetState<SignState>("sign").Streaks["13900000002"] = (14, DateTime.Today);
        World.Input("click " + Home + "/Top/SignIn");
        Assert.True(World.Until(() => World.Shown(Panel + "/Widget/Days/Day7/Active")));
        World.Input("click " + Panel + "/Widget/Return");

        World.Server.GetState<SignState>("sign").Streaks["13900000002"] = (3, DateTime.Today.AddDays(-2));
        World.Input("click " + Home + "/Top/SignIn");
        Assert.True(World.Until(() => World.Find(Panel + "/Widget").transform.localScale == Vector3.one));
        Assert.Empty(BrowseSteps.All(Panel + "/Widget/Days", "Active"));
    }

    [Fact]
    public void ChangingTheGradeShowsThatGradesBooks()
    {
        const string Panel = BrowseSteps.Bot + "ChangeGradePanel";
        const string Groups = Panel + "/Widget/Scroll/Content/Container";
        BrowseSteps.HomeAsGuest();

        // Its entry on the home page is hidden; the panel is opened as that button would.
        Assert.False(World.Shown(Home + "/Top/ChangeGrade"));
        MonoSingleton<UIMgr>.GetInst().PushPanel("ChangeGradePanel");
        Assert.True(World.Until(() => World.Shown(Groups + "/GradeItemRoot")));
        Assert.Equal(new[] { "全部", "小学", "初中", "高中" }, BrowseSteps.Texts(BrowseSteps.All(Groups, "GradeItemRoot"), "Title"));
        Assert.Equal(3, BrowseSteps.All(Groups, "GradeItem").Count(g => g.transform.parent.parent.Find("Title").GetComponent<Text>().text == "初中"));

        World.Wait(0.1f);
        BrowseSteps.Click(BrowseSteps.WithText(BrowseSteps.All(Groups, "GradeItem"), "八年级"));
        World.Input("click " + Panel + "/Widget/Confirm");
        Assert.Equal("8", CUserInfoManager.instance.m_UserInfo.m_strGradeID);
        Assert.Equal("HomePanel", BrowseSteps.Page());
        Assert.True(World.Until(() => World.Shown(Home) && BrowseSteps.Books().Count == 0));

        BrowseSteps.Click(BrowseSteps.WithText(BrowseSteps.All(Home + "/Scroll/Content/Subjects/Content", "Subject"), "物理"));
        Assert.True(World.Until(() => BrowseSteps.Texts(BrowseSteps.Books(), "Book").SequenceEqual(new[] { "物理（八年级上册）" })));
    }

    [Fact]
    public void ALoggedInUsersGradeIsSavedOnTheServerAndShowAllMeansEveryGrade()
    {
        const string Groups = BrowseSteps.Bot + "ChangeGradePanel/Widget/Scroll/Content/Container";
        BrowseSteps.HomeLoggedIn("13900000003");
        MonoSingleton<UIMgr>.GetInst().PushPanel("ChangeGradePanel");
        Assert.True(World.Until(() => World.Shown(Groups + "/GradeItemRoot")));
        World.Wait(0.1f);
        BrowseSteps.Click(BrowseSteps.WithText(BrowseSteps.All(Groups, "GradeItem"), "三年级"));
        World.Input("click " + BrowseSteps.Bot + "ChangeGradePanel/Widget/Confirm");
        JsonObject user = World.User("13900000003");
        Assert.True(World.Until(() => (string)user["GradeId"] == "3"));
        Assert.Equal("三年级", (string)user["GradeName"]);
        Assert.True(World.Until(() => BrowseSteps.Books().Count == 0));

        MonoSingleton<UIMgr>.GetInst().PushPanel("ChangeGradePanel");
        World.Wait(0.1f);
        BrowseSteps.Click(BrowseSteps.WithText(BrowseSteps.All(Groups, "GradeItem"), "显示全部"));
        World.Input("click " + BrowseSteps.Bot + "ChangeGradePanel/Widget/Confirm");
        Assert.True(World.Until(() => (string)user["GradeId"] == "null"));
        Assert.True(World.Until(() => BrowseSteps.Books().Count == 2));
    }

    const string Search = BrowseSteps.Bot + "SearchPanel";
    const string Remind = BrowseSteps.Bot + "RemindPanel/Window";

    static List<GameObject> Results() => BrowseSteps.All(Search + "/Result/Scroll/Content", "SearchResultItem");

    [Fact]
    public void SearchShowsTheHotListLiveSuggestionsAndResultsAndAFreeResultOpensItsKnowledgePoint()
    {
        BrowseSteps.HomeAsGuest();
        int opened = -1;
        Singleton<EventMgr>.GetInst().AddEventListener<int>(EventCode.KNOWLEDGEPOINTWINDOW_OPEN, kid => opened = kid);

        World.Input("click " + Home + "/Top/Search");
        Assert.True(World.Until(() => World.Shown(Search + "/Recom/Content/Root/Container/RecomItem")));
        var hot = BrowseSteps.All(Search + "/Recom/Content/Root/Container", "RecomItem");
        Assert.Equal(10, hot.Count);
        Assert.Equal("化学变化与物理变化", BrowseSteps.Texts(hot, "Text")[0]);

        World.Input("type " + Search + "/Top/Input 运动");
        Assert.True(World.Until(() => World.Shown(Search + "/SearchList")));
        Assert.False(World.Shown(Search + "/Recom"));
        Assert.Equal(new[] { "运动的描述", "运动和位置", "各种各样的运动", "地球的运动", "分子热运动" },
            BrowseSteps.Texts(BrowseSteps.All(Search + "/SearchList/Content/Bg", "SearchItem"), "Text"));

        World.Input("click " + Search + "/Top/Search");
        Assert.True(World.Until(() => World.Shown(Search + "/Result")));
        Assert.Equal("共5条结果", World.Text(Search + "/Result/Count"));
        Assert.Equal(new[] { "付费课程", "免费课程", "付费课程", "付费课程", "付费课程" }, BrowseSteps.Texts(Results(), "FreeBg/Free"));

        BrowseSteps.Click(BrowseSteps.WithText(Results(), "运动和位置"));
        Assert.Equal(141, opened);
        Assert.Equal(5, CUserInfoManager.instance.m_CurrBID);
        Assert.Equal(eRecordEnterKnowledgeType.eSearch, CUserInfoManager.instance.m_RecordEnterKnowledgeType);
    }

    [Fact]
    public void AHotTopicOrSuggestionIsTheOnlyResultAndNothingFoundShowsTheHotList()
    {
        BrowseSteps.HomeAsGuest();
        World.Input("click " + Home + "/Top/Search");
        Assert.True(World.Until(() => World.Shown(Search + "/Recom/Content/Root/Container/RecomItem")));
        BrowseSteps.Click(BrowseSteps.WithText(BrowseSteps.All(Search + "/Recom/Content/Root/Container", "RecomItem"), "合金"));
        Assert.True(World.Shown(Search + "/Result"));
        Assert.Equal(new[] { "合金" }, BrowseSteps.Texts(Results(), "Name"));

        World.Input("type " + Search + "/Top/Input 金属");
        Assert.True(World.Until(() => World.Shown(Search + "/SearchList")));
        BrowseSteps.Click(BrowseSteps.WithText(BrowseSteps.All(Search + "/SearchList/Content/Bg", "SearchItem"), "课题2 金属的化学性质"));
        Assert.Equal(new[] { "课题2 金属的化学性质" }, BrowseSteps.Texts(Results(), "Name"));

        World.Input("type " + Search + "/Top/Input 没有这个");
        Assert.True(World.Until(() => World.Shown(Search + "/Recom/Content/NoFind")));
        Assert.False(World.Shown(Search + "/SearchList"));
        Assert.False(World.Shown(Search + "/Result"));
    }

    [Fact]
    public void APaidResultAsksAGuestToLogInAndAUserToBuyTheBook()
    {
        BrowseSteps.HomeAsGuest();
        BrowseSteps.SearchFor("运动");
        BrowseSteps.Click(BrowseSteps.WithText(Results(), "各种各样的运动"));
        Assert.Equal("RemindPanel", BrowseSteps.Page());
        Assert.Equal("该知识的内容为付费内容\n请先登陆", World.Text(Remind + "/Content"));
        Assert.False(World.Shown(Remind + "/ConfirmOnly"));
        World.Input("click " + Remind + "/Cancel");
        Assert.Equal("SearchPanel", BrowseSteps.Page());
        Assert.True(World.Shown(Search + "/Result"));
        BrowseSteps.Click(BrowseSteps.WithText(Results(), "各种各样的运动"));
        World.Input("click " + Remind + "/Confirm");
        Assert.True(World.Shown(BrowseSteps.Mid + "LoginPlane"));
        Assert.False(World.Shown(Search));

        BrowseSteps.HomeLoggedIn("13900000004");
        BrowseSteps.SearchFor("运动");
        BrowseSteps.Click(BrowseSteps.WithText(Results(), "各种各样的运动"));
        Assert.Equal("RemindPanel", BrowseSteps.Page());
        Assert.Equal("该知识的内容为付费内容\n请先购买课本", World.Text(Remind + "/Content"));
        Assert.False(World.Shown(Remind + "/Cancel"));
        World.Input("click " + Remind + "/ConfirmOnly");
        Assert.Equal("CatalogPanel", BrowseSteps.Page());
        Assert.True(World.Until(() => World.Text(BrowseSteps.Bot + "CatalogPanel/All/Content/Head/BookName") == "科学（三年级下册）"));
    }

    const string Library = BrowseSteps.Bot + "classpanel";
    const string Sizer = BrowseSteps.Bot + "SizerPanel";
    const string Catalog = BrowseSteps.Bot + "CatalogPanel";

    static List<string> LibraryBooks() => BrowseSteps.Texts(BrowseSteps.All(Library + "/Books/Content", "BookItem"), "Name");

    /// <summary>The textbook library; nothing in the app opens it, so it is pushed as the old tab bar's course tab would.</summary>
    static void OpenLibrary()
    {
        MonoSingleton<UIMgr>.GetInst().PushPanel("classpanel");
        Assert.True(World.Until(() => LibraryBooks().Count == 10));
    }

    static void OpenSizer()
    {
        World.Input("click " + Library + "/Top/Sizer");
        Assert.Equal("SizerPanel", BrowseSteps.Page());
        Assert.True(World.Until(() => World.Shown(Sizer + "/Conditions") && Chips().Count == 22));
    }

    static List<GameObject> Chips() => BrowseSteps.All(Sizer + "/Conditions/Viewport/Content", "SizerItem");

    static void Pick(params string[] names)
    {
        foreach (string name in names)
        {
            BrowseSteps.Click(BrowseSteps.WithText(Chips(), name));
        }
    }

    static void ConfirmSizer()
    {
        World.Input("click " + Sizer + "/Bottom/Confirm");
        Assert.True(World.Until(() => BrowseSteps.Page() == "classpanel" && World.Shown(Library + "/Books/Content/BookItem")));
    }

    [Fact]
    public void TheLibraryFiltersByGradeCategoryAndSemesterAndABookOpensItsCatalogue()
    {
        BrowseSteps.HomeAsGuest();
        OpenLibrary();
        OpenSizer();
        Assert.Equal(new[] { "一年级", "二年级", "三年级", "四年级", "五年级", "六年级" },
            BrowseSteps.Texts(BrowseSteps.All(Sizer + "/Conditions/Viewport/Content/Primary/Grid", "SizerItem"), "Text"));
        Assert.Equal(new[] { "上册", "下册", "全一册" },
            BrowseSteps.Texts(BrowseSteps.All(Sizer + "/Conditions/Viewport/Content/Semester/Grid", "SizerItem"), "Text"));

        Pick("三年级", "下册");
        Assert.Equal(new[] { "下册", "三年级" }, BrowseSteps.Texts(BrowseSteps.All(Sizer + "/Selected/Grid", "SizerItem"), "Text"));
        ConfirmSizer();
        Assert.True(World.Until(() => LibraryBooks().SequenceEqual(new[] { "科学（三年级下册）" })));

        BrowseSteps.Click(World.Find(Library + "/Books/Content/BookItem/Image"));
        Assert.Equal("CatalogPanel", BrowseSteps.Page());
        Assert.Equal(5, CUserInfoManager.instance.m_CurrBID);
        Assert.True(World.Until(() => World.Text(Catalog + "/All/Content/Head/BookName") == "科学（三年级下册）"));
    }

    [Fact]
    public void TheSizerJoinsAGroupsChoicesWithOrAndTheGroupsWithAndAndDropsWhatIsTakenBack()
    {
        BrowseSteps.HomeAsGuest();
        OpenLibrary();
        OpenSizer();
        Pick("三年级", "七年级", "科学");
        BrowseSteps.Click(BrowseSteps.WithText(BrowseSteps.All(Sizer + "/Selected/Grid", "SizerItem"), "科学"));
        Assert.Equal(2, BrowseSteps.All(Sizer + "/Selected/Grid", "SizerItem").Count);
        Assert.False(BrowseSteps.WithText(Chips(), "科学").GetComponent<Toggle>().isOn);
        ConfirmSizer();
        Assert.True(World.Until(() => LibraryBooks().Count == 6));

        OpenSizer();
        Assert.Empty(BrowseSteps.All(Sizer + "/Selected/Grid", "SizerItem"));
        Pick("科学", "地理");
        ConfirmSizer();
        Assert.True(World.Until(() => LibraryBooks().SequenceEqual(new[] { "科学（三年级上册）", "科学（三年级下册）", "地理（七年级上册）" })));

        OpenSizer();
        Pick("高一");
        World.Input("click " + Sizer + "/Bottom/Clear");
        Assert.Empty(BrowseSteps.All(Sizer + "/Selected/Grid", "SizerItem"));
        ConfirmSizer();
        Assert.True(World.Until(() => LibraryBooks().Count == 10));
    }

    const string Lessons = Catalog + "/All/Content/Catalog/Lessons/Content";

    static List<GameObject> LessonRows() => BrowseSteps.All(Lessons, "LessonItem");

    static List<GameObject> PointRows() => BrowseSteps.All(Lessons, "PointItem");

    static void OpenBook(string name)
    {
        OpenLibrary();
        BrowseSteps.Click(BrowseSteps.WithText(BrowseSteps.All(Library + "/Books/Content", "BookItem"), name).transform.Find("Image").gameObject);
        Assert.True(World.Until(() => World.Text(Catalog + "/All/Content/Head/BookName") == name && LessonRows().Count > 0));
    }

    [Fact]
    public void TheCatalogueListsChaptersLessonsAndPointsAndOpensOnlyFreeOnes()
    {
        BrowseSteps.HomeAsGuest();
        int opened = -1;
        Singleton<EventMgr>.GetInst().AddEventListener<int>(EventCode.KNOWLEDGEPOINTWINDOW_OPEN, kid => opened = kid);
        OpenBook("化学（九年级下册）");
        Assert.Equal("购买课本（¥: 36元）", World.Text(Catalog + "/Bottom/Buy/Text"));
        Assert.Equal("化学", World.Text(Catalog + "/All/Content/Head/Banner/Book1"));
        Assert.Equal(new[] { "第六单元 碳和碳的氧化物", "第八单元 金属和金属材料", "第九单元 溶液" },
            BrowseSteps.Texts(BrowseSteps.All(Catalog + "/All/Content/Catalog/Chapters/Content", "ChapterTitle"), "Text"));
        Assert.Equal(new[] { "课题2 二氧化碳制取的研究", "课题1 金属材料", "课题2 金属的化学性质", "课题1 溶液的形成" }, BrowseSteps.Texts(LessonRows(), "Head/Name"));

        BrowseSteps.Click(BrowseSteps.WithText(LessonRows(), "课题2 金属的化学性质").transform.Find("Head").gameObject);
        Assert.Equal("当前知识点非免费知识点\n请购买后观看", World.Text(BrowseSteps.Top + "CommonTips/Tips2/Text"));
        Assert.Equal(-1, opened);

        Assert.Empty(PointRows());
        BrowseSteps.Click(BrowseSteps.WithText(LessonRows(), "课题1 金属材料").transform.Find("Head").gameObject);
        Assert.Equal(new[] { "金属的物理性质", "合金" }, BrowseSteps.Texts(PointRows(), "Text"));
        BrowseSteps.Click(BrowseSteps.WithText(PointRows(), "合金"));
        Assert.Equal(-1, opened);
        BrowseSteps.Click(BrowseSteps.WithText(PointRows(), "金属的物理性质"));
        Assert.Equal(111, opened);
        Assert.Equal(111, CUserInfoManager.instance.m_CurrKID);
        Assert.Equal(eRecordEnterKnowledgeType.eClass, CUserInfoManager.instance.m_RecordEnterKnowledgeType);
    }

    [Fact]
    public void AHomeBookCardOpensItsCatalogueAndItsProgressCountsThePointsTheUserRead()
    {
        BrowseSteps.HomeLoggedIn("13900000202");
        Assert.Equal("学习进度：0/4", BrowseSteps.Texts(BrowseSteps.Books(), "Progress")[0]);
        BrowseSteps.Click(BrowseSteps.Books()[0].transform.Find("GotoLearn").gameObject);
        Assert.True(World.Until(() => World.Text(Catalog + "/All/Content/Head/BookName") == "化学（九年级上册）" && LessonRows().Count > 0));

        BrowseSteps.Click(BrowseSteps.WithText(LessonRows(), "课题1 物质的变化和性质").transform.Find("Head").gameObject);
        BrowseSteps.Click(BrowseSteps.WithText(PointRows(), "化学变化与物理变化"));
        World.WaitLoaded();
        World.Input("click GameManager/UIRoot/Bot/KnowleageWindow/Top/Quit");
        World.Input("click " + Catalog + "/Back");
        Assert.True(World.Until(() => BrowseSteps.Texts(BrowseSteps.Books(), "Progress").FirstOrDefault() == "学习进度：1/4"));
    }

    [Fact]
    public void TheCatalogueLeavesOutWhatIsNotPublishedAndItsIntroShowsTheBooksPictures()
    {
        BrowseSteps.HomeAsGuest();
        OpenBook("化学（九年级上册）");
        Assert.Equal(2, BrowseSteps.All(Catalog + "/All/Content/Catalog/Chapters/Content", "ChapterTitle").Count);
        BrowseSteps.Click(BrowseSteps.WithText(LessonRows(), "课题1 空气").transform.Find("Head").gameObject);
        Assert.Equal(new[] { "空气的成分" }, BrowseSteps.Texts(PointRows(), "Text"));

        World.Input("click " + Catalog + "/All/Content/Tabs/Intro");
        Assert.False(World.Shown(Catalog + "/All/Content/Catalog"));
        Assert.True(World.Until(() => BrowseSteps.All(Catalog + "/All/Content/Intro/Descr", "IntroItem")
            .Count(i => i.GetComponent<Image>().sprite != null) == 1));
        World.Input("click " + Catalog + "/All/Content/Tabs/Catalog");
        World.Input("click " + Catalog + "/All/Content/Tabs/Intro");
        World.Wait(0.5f);
        Assert.Single(BrowseSteps.All(Catalog + "/All/Content/Intro/Descr", "IntroItem"));

        World.Input("click " + Catalog + "/Back");
        Assert.True(World.Until(() => BrowseSteps.Page() == "HomePanel"));
        Assert.False(World.Shown(Catalog));
    }

    [Fact]
    public void ClearingTheCacheAsksFirstThenDeletesTheDownloadedLessons()
    {
        const string Window = BrowseSteps.Mid + "ClearPanel_window";
        BrowseSteps.HomeAsGuest();
        string dir = World.Persistent("knowledge");
        System.IO.Directory.CreateDirectory(dir);
        System.IO.File.WriteAllText(System.IO.Path.Combine(dir, "101.unity3d"), "bundle");

        World.Input("click " + Home + "/Top/ClearCache");
        Assert.False(World.Shown(Window + "/Complete"));
        World.Input("click " + Window + "/Window/Cancel");
        World.Wait(0.1f);
        Assert.False(World.Shown(Window));
        Assert.True(System.IO.Directory.Exists(dir));

        World.Input("click " + Home + "/Top/ClearCache");
        World.Input("click " + Window + "/Window/Apply");
        Assert.True(World.Shown(Window + "/Complete"));
        Assert.False(World.Shown(Window + "/Window"));
        Assert.False(System.IO.Directory.Exists(dir));
        World.Wait(1.1f);
        Assert.False(World.Shown(Window));
    }
}
