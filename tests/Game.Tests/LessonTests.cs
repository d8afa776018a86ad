/*
 * Drives the running game through World to check the knowledge-point lesson flow from start to
 * finish. Each test boots to the home page and opens a lesson the way a search result does. It
 * then waits for loading and checks scene objects, UI text and what the server recorded in its
 * lesson state. ServeBook patches the server's book route once per server so that prev/next has a
 * three-point book to walk, while other book ids reach whatever route served them before. The last
 * tests cover reading time, page records, online time, the on-disk bundle cache with its version
 * check, and the cleanup of week-old files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using StandIn.Server;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static LessonObjects;

/// <summary>
/// Opening a knowledge point, the generic 3D lesson (kid 101 in data.lessons.json), the lesson
/// window, leaving, reading time, page records, online time and the lesson-asset cache.
/// </summary>
public class LessonTests
{
    /// <summary>
    /// Lesson UI elements are children of this path, named by their number, so Ui + "/30" is the
    /// structure button and "/31" the video button.
    /// </summary>
    const string Ui = "GameManager/CKnowledgeManager/CKUIManager/UIParent";
    const string Window = "GameManager/UIRoot/Bot/KnowleageWindow";
    const string Loading = "GameManager/UIRoot/Top2/LoadingPanel";
    const string Home = "GameManager/UIRoot/Bot/HomePanel";
    const string LockTip = "GameManager/UIRoot/Top2/CommonTips/Tips2/Text";
    /// <summary>
    /// Model of lesson 101, kept under element 60; its Ear, Leg and Body children are what the
    /// tests click and drag.
    /// </summary>
    const string Ding = "GameManager/CKnowledgeManager/Models/60/Ding";
    const string Phone = "13800000001";

    /// <summary>
    /// The book the lessons' prev/next walks: 101 司母戊鼎 (free), 201 四羊方尊 (free), 202 (paid).
    /// </summary>
    const int BookId = 9001;

    /// <summary>
    /// Server-side record of lesson traffic: lesson requests, reading entries, view records and
    /// online entries. Tests take counts before acting, so entries left by earlier tests don't
    /// matter.
    /// </summary>
    static LessonState Server => World.Server.GetState<LessonState>("lesson");

    static CKnowledgeManager Manager => CKnowledgeManager.instance;

    /// <summary>
    /// Serves the test book through Book/GetBookDetail, leaving other books to the route that
    /// serves them.
    /// </summary>
    static void ServeBook()
    {
        // Installing twice on the same server would capture this wrapper as the previous handler
        // and stack another layer, so the route is set once per server instance.
        if (s_BookServer == World.Server)
        {
            return;
        }
        s_BookServer = World.Server;
        // The route table is private, so it is read by reflection to keep whatever handler already
        // serves Book/GetBookDetail; TryGetValue leaves other null when there is none.
        var routes = (Dictionary<string, Func<Request, Reply>>)typeof(ApiServer)
            .GetField("m_Routes", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(World.Server);
        routes.TryGetValue("Book/GetBookDetail", out Func<Request, Reply> other);
        // Requests for BookId get the built book; other books go to the previous handler, or fail
        // with a not-found message when there was none.
        World.Server.Route("Book/GetBookDetail", r => r.Int("BookId") == BookId ? Book() : other != null ? other(r) : Reply.Fail("课本不存在"));
    }

    static ApiServer s_BookServer;

    static Reply Book()
    {
        // A leaf point: LastNode true sets it apart from the section 9110 above it, which has
        // LastNode false and holds the points.
        JsonObject Point(int id, string name, bool free) => new JsonObject
        {
            ["Id"] = id, ["Name"] = name, ["BookId"] = BookId, ["Published"] = true, ["Free"] = free, ["LastNode"] = true,
        };
        // One chapter holding one section whose points run 101, 201, 202, so 101 has no previous
        // point and 202 is the paid one after 201.
        return Reply.Ok(new JsonObject
        {
            ["Id"] = BookId,
            ["Name"] = "历史 七年级上册",
            ["Chapter"] = new JsonArray(new JsonObject
            {
                ["Id"] = 9100, ["Name"] = "第一单元", ["Published"] = true,
                ["ChildNode"] = new JsonArray(new JsonObject
                {
                    ["Id"] = 9110, ["Name"] = "青铜器", ["Published"] = true, ["LastNode"] = false,
                    ["ChildNode"] = new JsonArray(Point(101, "司母戊鼎", true), Point(201, "四羊方尊", true), Point(202, "铜奔马", false)),
                }),
            }),
        });
    }

    /// <summary>Boots to the home page, as a guest (Skip) or as a logged-in user.</summary>
    static void Start(bool loggedIn = false)
    {
        ServeBook();
        World.BootToHome(loggedIn ? Phone : null);
    }

    /// <summary>Opens a knowledge point of the test book as a free search result does.</summary>
    static void Open(int kid)
    {
        // A search result sets these two fields before opening; the book id is what lets prev/next
        // find 101's neighbours in the served book.
        CUserInfoManager.instance.m_CurrBID = BookId;
        CUserInfoManager.instance.m_RecordEnterKnowledgeType = eRecordEnterKnowledgeType.eSearch;
        World.OpenKnowledgePoint(kid);
        // Starts the page record a search entry makes, named 搜索进入知识点_<kid>; the reading test later
        // matches this name on the server.
        DataRecordPoint.GetInst().StartRecord(eDataRecordPageType.知识点界面, "搜索进入知识点_" + kid, kid, true);
    }

    [Fact]
    public void AFreeKnowledgePointLoadsBehindTheLoadingBarAndBuildsItsLesson()
    {
        Start();
        Open(101);
        // The loading panel must already show right after the open call, before any frames pass.
        Assert.True(World.Shown(Loading));
        Slider bar = World.Find(Loading + "/Slider").GetComponent<Slider>();
        bool climbing = false;
        Assert.True(World.Until(() =>
        {
            // Becomes true if any sampled frame sees a partial value, proving the bar climbs
            // instead of jumping straight from 0 to 1.
            climbing |= bar.value > 0 && bar.value < 1;
            return !World.Shown(Loading);
        }));
        Assert.True(climbing);
        Assert.Equal(1f, bar.value, 3);

        Assert.Equal(101, Server.LessonRequests.Last());
        Assert.True(World.Shown(Window));
        Assert.False(World.Shown(Home));
        // The bottom tab bar is hidden while a lesson is open; the quit test checks that it comes
        // back.
        Assert.False(World.Shown("GameManager/UIRoot/DontDestroy/TabPanel"));
        Assert.True(World.Until(() => World.Text(Window + "/Top/Name") == "司母戊鼎"));

        // Element numbers: 1 is the lesson camera, 10 the intro text, 40 the voice, and 60 the
        // model with the Ear and Leg parts; 11, 20 and 50 start hidden until a button or a model
        // click shows them.
        Assert.True(Visible(1) && Target(1).GetComponent<Camera>() != null);
        Assert.Contains("司母戊鼎", TextOf(10));
        Assert.Equal("结构", World.Text(Ui + "/30/Text"));
        Assert.Equal("视频", World.Text(Ui + "/31/Text"));
        Assert.True(Visible(60) && World.Shown(Ding + "/Ear") && World.Shown(Ding + "/Leg"));
        Assert.False(Visible(11) || Visible(20) || Visible(50));
        // The voice starts on the intro clip.
        Assert.Equal("intro", Target(40).GetComponent<AudioSource>().clip.name);
    }

    /// <summary>
    /// Looked up again on every read, because reopening a lesson rebuilds element 40.
    /// </summary>
    static AudioSource Voice => Target(40).GetComponent<AudioSource>();

    [Fact]
    public void LessonButtonsAndModelClicksRaiseTheirEventsAndShowAndHideWhatTheMapsName()
    {
        Start();
        Open(101);
        World.WaitLoaded();
        Animation anim = World.Find(Ding).GetComponent<Animation>();

        World.Input("click " + Ui + "/30");
        Assert.True(Visible(11) && !Visible(20));
        Assert.Contains("鼎身呈长方形", TextOf(11));
        // The structure button also plays the model's Turn animation and switches the voice to the
        // structure clip; the clip may start a frame or more later, hence Until.
        Assert.True(anim.IsPlaying("Turn"));
        Assert.True(World.Until(() => Voice.clip.name == "structure" && Voice.isPlaying));

        World.Wait(0.5f);
        World.Input("click " + Ding + "/Ear");
        Assert.True(Visible(11) && Visible(20));
        Assert.Contains("鼎耳立在鼎口两侧", TextOf(11));
        // Clicking the ear moves the model to a fixed local position and fills element 20's image
        // asynchronously; the 40-pixel texture width shows the expected sprite arrived.
        Assert.Equal(new Vector3(-0.6f, -0.8f, -2f), World.Find(Ding).transform.localPosition);
        Assert.True(World.Until(() => Target(20).GetComponent<Image>().sprite != null));
        Assert.Equal(40, Target(20).GetComponent<Image>().sprite.texture.width);

        World.Input("click " + Ui + "/31");
        // The video button hides 11 and 20 but keeps the model; the video plays a clip from a
        // loaded bundle.
        Assert.True(Visible(50) && !Visible(11) && !Visible(20) && Visible(60));
        CKVideo video = Target(50).GetComponent<CKVideo>();
        Assert.Equal("casting", video.CurrentClip);
        Assert.True(video.IsPlaying && video.Bundle != null);
    }

    [Fact]
    public void TheLessonWindowSwitchesTheCameraDragModeAndTheVoice()
    {
        Start();
        Open(101);
        World.WaitLoaded();

        Transform camera = Target(1).transform;
        Vector3 position = camera.position;
        Quaternion rotation = camera.rotation;
        // Move mode pans the camera: the drag changes its position and leaves its rotation as it
        // was.
        World.Input("click " + Window + "/LeftMenus/Move");
        Assert.Equal(CRecvMsg2Web.PanelType.Move, Manager.ckCameraActionType);
        World.Wait(1);
        World.Input("drag " + Ding + " " + Ding + "/Body");
        Assert.NotEqual(position, camera.position);
        Assert.Equal(rotation, camera.rotation);

        position = camera.position;
        // Rotate mode orbits the camera manager's center child: rotation changes while the
        // distance to the centre stays the same to 3 decimals; the mode toggles are exclusive, so
        // Move turns off.
        World.Input("click " + Window + "/LeftMenus/Rotate");
        Assert.Equal(CRecvMsg2Web.PanelType.Rotaion, Manager.ckCameraActionType);
        Assert.False(World.Find(Window + "/LeftMenus/Move").GetComponent<Toggle>().isOn);
        Vector3 centre = Manager.m_CKCameraManager.transform.Find("center").position;
        float distance = Vector3.Distance(position, centre);
        World.Wait(1);
        World.Input("drag " + Ding + " " + Ding + "/Body");
        Assert.NotEqual(rotation, camera.rotation);
        Assert.Equal(distance, Vector3.Distance(camera.position, centre), 3);

        World.Input("click " + Ui + "/30");
        Assert.True(World.Until(() => Voice.isPlaying));
        // Turning the voice off clears IsOpenVoice and stops the clip; later clicks still swap the
        // clip without playing it, and turning the voice back on plays the current clip.
        World.Input("click " + Window + "/LeftMenus/Voice");
        Assert.False(CUserInfoManager.instance.IsOpenVoice);
        Assert.False(Voice.isPlaying);
        World.Input("click " + Ding + "/Ear");
        Assert.True(World.Until(() => Voice.clip.name == "ear"));
        Assert.False(Voice.isPlaying);
        World.Input("click " + Window + "/LeftMenus/Voice");
        Assert.True(CUserInfoManager.instance.IsOpenVoice && Voice.isPlaying);
    }

    [Fact]
    public void LeavingTheLessonUnloadsItAndReturnsToThePageBelow()
    {
        Start();
        Open(101);
        World.WaitLoaded();
        // Kept to check after quitting that the video bundle was unloaded; a destroyed Unity
        // object compares equal to null.
        AssetBundle video = Target(50).GetComponent<CKVideo>().Bundle;

        World.Input("click " + Window + "/Top/Quit");
        World.Wait(0.1f);
        Assert.True(World.Shown(Home) && World.Shown("GameManager/UIRoot/DontDestroy/TabPanel"));
        Assert.False(World.Shown(Window));
        // Leaving deactivates the manager and empties the UI, model, audio and camera containers,
        // so nothing built for the lesson remains.
        Assert.False(Manager.gameObject.activeSelf);
        Assert.Equal(0, Manager.m_KUIManager.m_UIParent.transform.childCount);
        Assert.Equal(0, Manager.m_KnowledgeModelManager.transform.childCount);
        Assert.Equal(0, Manager.m_CKAudioManager.transform.childCount);
        Assert.Equal(0, Manager.m_CKCameraManager.transform.childCount);
        Assert.True(video == null);

        Open(101);
        World.WaitLoaded();
        Assert.True(Visible(60));
        // On reopening, the model bundle is read from the local cache, which the log line records.
        Assert.Contains("AssetBundle从本地加载-->http://static.edu-content.example/knowledge/101/ding.unity3d", World.Log.ToString());
    }

    [Fact]
    public void PrevAndNextWalkTheBookAndTheServerRefusesAPaidPoint()
    {
        Start();
        Open(101);
        World.WaitLoaded();
        Assert.True(World.Until(() => World.Text(Window + "/Top/Name") == "司母戊鼎"));

        // At the first point, Pre only shows a tip and sends no lesson request.
        World.Input("click " + Window + "/Bottom/Pre");
        Assert.Equal("当前知识点为第一个知识点！", World.Tip);
        World.Wait(2.5f);

        World.Input("click " + Window + "/Bottom/Next");
        Assert.True(World.Shown(Loading));
        World.WaitLoaded();
        Assert.Equal(201, Server.LessonRequests.Last());
        Assert.Equal(201, CUserInfoManager.instance.m_CurrKID);
        Assert.Equal("四羊方尊", World.Text(Window + "/Top/Name"));
        Assert.Contains("四羊方尊", TextOf(10));
        // Lesson 201 builds no model element, so the previous model is removed and the model
        // container is left empty.
        Assert.Null(Target(60));
        Assert.Equal(0, Manager.m_KnowledgeModelManager.transform.childCount);

        // Point 202 is paid: the server refuses it, and instead of a window the home page returns
        // with a purchase tip.
        World.Input("click " + Window + "/Bottom/Next");
        Assert.True(World.Until(() => World.Shown(Home)));
        Assert.Equal(202, Server.LessonRequests.Last());
        Assert.Equal("您想查看的知识点需要购买才能查看", World.Tip);
        Assert.False(World.Shown(Window) || World.Shown(Loading));

        // After the refusal a knowledge point opens again.
        Open(101);
        World.WaitLoaded();
        Assert.True(Visible(60));
    }

    [Fact]
    public void InTheH5BuildPrevAndNextRefuseFreePointsAsTheCheckIsWritten()
    {
        Start();
        Open(101);
        World.WaitLoaded();
        Assert.True(World.Until(() => World.Text(Window + "/Top/Name") == "司母戊鼎"));
        // The flag the PC build sets; there the lesson window under the hidden base layer is not
        // seen, but the sports, physics and science windows embed it where it shows.
        CGameManager.instance.isH5 = true;

        // With isH5 set, Next only shows the lock tip: no request is sent, the current kid stays
        // 101 and its model remains, even though 201 is free.
        World.Input("click " + Window + "/Bottom/Next");
        Assert.Equal("您想查看的知识点\n需要购买才能查看!", World.Text(LockTip));
        World.Wait(1);
        Assert.Equal(101, Server.LessonRequests.Last());
        Assert.Equal(101, CUserInfoManager.instance.m_CurrKID);
        Assert.True(Visible(60));
    }

    [Fact]
    public void ReadingTimeAndPageRecordsReachTheServerOnlyWhenLoggedIn()
    {
        // Counts are taken before booting, so only this test's traffic is compared.
        int reading = Server.Reading.Count, records = Server.Records.Count;
        Start();
        Open(101);
        World.WaitLoaded();
        World.Input("click " + Window + "/Top/Quit");
        World.Wait(0.5f);
        // As a guest, opening and quitting a lesson sends neither reading time nor page records.
        Assert.Equal(reading, Server.Reading.Count);
        Assert.Equal(records, Server.Records.Count);

        Start(loggedIn: true);
        Open(101);
        World.WaitLoaded();
        Assert.True(World.Until(() => Server.Reading.Count > reading));
        Assert.Equal((Phone, "start", 101), Server.Reading.Last());
        ViewRecord search = Server.Records.Last();
        Assert.Equal(("搜索进入知识点_101", 101, (int)eDataRecordPageType.知识点界面, Phone), (search.Name, search.RelevanceId, search.PageType, search.Phone));
        // The client keeps the server's id for the record it opened, so it can end that record
        // later.
        Assert.True(World.Until(() => DataRecordPoint.GetInst().StartRecordId == search.Id));

        World.Input("click " + Window + "/Bottom/Next");
        World.WaitLoaded();
        // Three entries have arrived since the count was taken: start 101, end 101, then start
        // 201. The search record is ended and a prev/next record named after 201 begins.
        Assert.True(World.Until(() => Server.Reading.Count == reading + 3));
        Assert.Equal(new[] { (Phone, "end", 101), (Phone, "start", 201) }, Server.Reading.Skip(reading + 1));
        Assert.True(search.Ended);
        Assert.Equal("上/下一篇进入知识点_四羊方尊", Server.Records.Last().Name);

        // Cleared so the wait below sees quitting end the record again, together with the reading
        // entry end 201.
        search.Ended = false;
        World.Input("click " + Window + "/Top/Quit");
        Assert.True(World.Until(() => search.Ended && Server.Reading.Last() == (Phone, "end", 201)));
    }

    [Fact]
    public void ALessonTheLoadingScreenEntersStartsItsReadingOnce()
    {
        Start(loggedIn: true);
        int reading = Server.Reading.Count;
        // Opened through World alone, without Open's record; 301 builds the physics window that
        // the loading screen enters.
        World.OpenKnowledgePoint(301);
        World.WaitLoaded("GameManager/UIRoot/Mid/CKnowledgePointWindowPhysics");
        World.Wait(1);
        // After a second there is exactly one start entry for 301, with no duplicate.
        Assert.Equal(new[] { (Phone, "start", 301) }, Server.Reading.Skip(reading));
    }

    [Fact]
    public void LoggingInAndOutStartsAndEndsTheOnlineTime()
    {
        Start(loggedIn: true);
        int online = Server.Online.Count;
        // Raises the home-page-open event by hand; together with Exit this should yield one online
        // start entry and one end entry.
        Singleton<EventMgr>.GetInst().EventTrigger((int)BaseEventID.OnHomePageOpen);
        World.Input("click " + Home + "/Top/Exit");
        Assert.True(World.Until(() => Server.Online.Count == online + 2));
        Assert.Equal(new[] { (Phone, "start"), (Phone, "end") }, Server.Online.Skip(online));
    }

    [Fact]
    public void ASilentCodeKeepsTheLoadingScreenUntilItTimesOut()
    {
        Start();
        // The request for 203 gets no reply that closes loading, so the loading screen stays with
        // no tip, and an Open made meanwhile sends no new request.
        BrowseSteps.SearchFor("曾侯乙编钟");
        World.Input("click " + BrowseSteps.Bot + "SearchPanel/Result/Scroll/Content/SearchResultItem");
        Assert.True(World.Until(() => Server.LessonRequests.Last() == 203));
        World.Wait(1);
        Assert.True(World.Shown(Loading));
        Assert.Null(World.Tip);
        Open(101);
        World.Wait(1);
        Assert.Equal(203, Server.LessonRequests.Last());

        // After about a minute in all, loading gives up with a failure tip and the home page
        // returns; after that, lessons open normally again.
        World.Wait(59);
        Assert.Equal("知识点加载失败", World.Tip);
        Assert.False(World.Shown(Loading));
        Assert.True(World.Shown(Home));
        Open(101);
        World.WaitLoaded();
        Assert.True(Visible(60));
    }

    [Fact]
    public void TheLessonTypeChoosesWhatIsBuilt()
    {
        // Clones of lesson 101 that differ only in ComplexLevel, one empty and one "9", to see
        // what each type builds.
        JsonObject lessons = World.Server.Data["lessons"].AsObject();
        JsonObject Lesson(string type)
        {
            var lesson = (JsonObject)lessons["101"].DeepClone();
            lesson["ComplexLevel"] = type;
            return lesson;
        }
        lessons["990"] = Lesson("");
        lessons["909"] = Lesson("9");
        Start();

        // With an empty type the lesson is requested and loading closes, but no window opens.
        Open(990);
        Assert.True(World.Until(() => Server.LessonRequests.Last() == 990 && !World.Shown(Loading)));
        Assert.False(World.Shown(Window));
        Assert.True(World.Shown(Home));

        // Type 9 opens the window and stores the type but builds nothing, with no element 10 and
        // no model, and loading stays up.
        Open(909);
        Assert.True(World.Until(() => World.Shown(Window)));
        World.Wait(2);
        Assert.Equal("9", CUserInfoManager.instance.m_nCurrKnowledgeType);
        Assert.Null(Target(10));
        Assert.Equal(0, Manager.m_KnowledgeModelManager.transform.childCount);
        Assert.True(World.Shown(Loading));
    }

    const string DingUrl = "http://static.edu-content.example/knowledge/101/ding.unity3d";

    /// <summary>
    /// Loads the ding bundle at the given version, waits for the callback, then unloads it so that
    /// each call goes through the cache again.
    /// </summary>
    static AssetBundle Load(string version)
    {
        AssetBundle got = null;
        CABManager.instance.LoadAssetBundle(DingUrl, version, (url, ab) => got = ab, null);
        Assert.True(World.Until(() => got != null));
        CABManager.instance.UnloadAssetBundle(DingUrl, true);
        return got;
    }

    [Fact]
    public void TheBundleCacheKeepsAFileForItsVersionAndFetchesANewVersion()
    {
        World.Boot();
        Load("1");
        // info follows the cached file. The same version reuses the path and logs a local load. A
        // new version deletes the old file, stores a new one and writes the version into
        // ABInfo.xml.
        CABInfo info = CABManager.instance.GetLocalAbInfo(DingUrl);
        string first = info.m_ABPath;
        Assert.True(File.Exists(first));

        Load("1");
        Assert.Equal(first, info.m_ABPath);
        Assert.Contains("AssetBundle从本地加载-->" + DingUrl, World.Log.ToString());

        Load("2");
        Assert.False(File.Exists(first));
        Assert.True(File.Exists(info.m_ABPath));
        Assert.Equal("2", info.m_ABVersion);
        Assert.Contains("version=\"2\"", File.ReadAllText(Path.Combine(HttpCode.writeableFilePath, "ABInfo.xml")));
    }

    [Fact]
    public void AboutHalfAMinuteAfterTheStartBundleFilesAWeekOldAreDeleted()
    {
        World.Boot();
        string dir = Path.Combine(HttpCode.writeableFilePath, "knowledge");
        Directory.CreateDirectory(dir);
        // Writes a placeholder bundle file and enters it in the cache index with a last-use time
        // age ago.
        string Cached(string name, TimeSpan age)
        {
            string path = Path.Combine(dir, name + ".unity3d");
            File.WriteAllText(path, "{}");
            CXMLInfoManager.instance.UpdateABXMLInfo(new CABInfo
            {
                m_ABURL = "http://static.edu-content.example/" + name + ".unity3d", m_ABPath = path, m_LastUseTime = DateTime.Now - age,
            });
            return path;
        }
        // One entry is just over a week old and one just under, on either side of the cutoff.
        string old = Cached("old", TimeSpan.FromDays(7) + TimeSpan.FromMinutes(1));
        string recent = Cached("recent", TimeSpan.FromDays(7) - TimeSpan.FromMinutes(5));

        // After the restart the old file still exists at 29 s and is gone by 31 s, while the
        // recent one stays; ABInfo.xml still names old.unity3d, so only the file is removed.
        World.Boot(restart: true);
        World.Wait(29);
        Assert.True(File.Exists(old));
        World.Wait(2);
        Assert.False(File.Exists(old));
        Assert.True(File.Exists(recent));
        Assert.Contains("old.unity3d", File.ReadAllText(Path.Combine(HttpCode.writeableFilePath, "ABInfo.xml")));
    }
}
