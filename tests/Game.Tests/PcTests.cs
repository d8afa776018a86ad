/*
 * Drives the PC client end to end through the World harness. Each test boots it with pc: true and
 * waits for the portal's browser. It then feeds device lines ("js NAME JSON", "jsreturn", "click")
 * and checks the scene, the browser's URL and evaluated scripts, the log and the server's recorded
 * state. Start holds the boot-and-wait order most tests share. The first two tests boot inline:
 * one watches the loading panel before the portal appears, and one first reroutes hosts to a
 * second ApiServer.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using StandIn;
using StandIn.Server;
using UnityEngine;
using Xunit;
using ZenFulcrum.EmbeddedBrowser;

/// <summary>
/// The PC teaching client (the start's --pc scene): the start-up hotfix and self-update, the web
/// portal's calls (device lines `js NAME JSON`) through Main_H5_win and the Browser stand-in, the
/// teach page, the video player and the browser's housekeeping.
/// </summary>
public class PcTests
{
    /// <summary>
    /// Scene paths passed to World.Shown, World.Text and click input; Portal is also the prefix for
    /// the portal's child objects.
    /// </summary>
    const string Portal = "Main_H5_win";
    const string Loading = "GameManager/UIRoot/Top2/LoadingPanel";
    const string Teach = "Teach/Canvas";
    const string Video = "VideoPlayer";
    const string Lesson = "GameManager/Main/GeoMain(Clone)";

    /// <summary>
    /// Looked up through VUnityInstance on every read rather than kept in a field, so each test
    /// sees the object its own boot made.
    /// </summary>
    static Main_H5_win Main => obterix.VUnityInstance<Main_H5_win>.Instance;

    /// <summary>
    /// The tests read its Url for page loads and its EvaluatedScripts for the scripts the client
    /// ran in the page, in order.
    /// </summary>
    static Browser Browser => Main.browser_;

    /// <summary>Starts the PC client and waits until its start-up hotfix has shown the portal.</summary>
    static void Start()
    {
        // Checked first so a missing server fails here and not as a timeout in the wait below.
        Assert.NotNull(World.Server);
        World.Boot(pc: true);
        // Both conditions are needed: the browser being shown alone does not prove the loading
        // panel, and so the start-up hotfix, has finished.
        Assert.True(World.Until(() => World.Shown(Portal + "/Browser") && !World.Shown(Loading)));
    }

    [Fact]
    public void TheStartUpHotfixFetchesTheSharedFilesThenShowsThePortal()
    {
        Assert.NotNull(World.Server);
        World.Boot(pc: true);
        // Right after boot the loading panel is up and the portal is not, so the hotfix is seen
        // running before the portal shows.
        Assert.True(World.Shown(Loading));
        Assert.False(World.Shown(Portal + "/Browser"));
        Assert.True(World.Until(() => World.Shown(Portal + "/Browser") && !World.Shown(Loading)));

        Assert.True(CGameManager.instance.isH5);
        Assert.True(File.Exists(World.Persistent("LuaScripts/PC/Teach.lua")));
        // The shared hotfix list and the book's own list both land under the persistent folder.
        Assert.True(File.Exists(World.Persistent("Hotfix/vhotfix_all.json")) && File.Exists(World.Persistent("Books/PC/Hotfix/vhotfix_kall.json")));
        Assert.Null(UnityEngine.Object.FindObjectOfType<global::Main>());
        Assert.StartsWith("http://static.edu-content.example/GatherTeach/index.html?a=", Browser.Url);
        Assert.Contains("Browser: loaded " + Browser.Url, World.Log.ToString());
        // ProfilePath uses forward slashes, so it is normalised to the platform separator before
        // comparing.
        Assert.Equal(World.Persistent("ZFBrowser"), BrowserNative.ProfilePath.Replace('/', Path.DirectorySeparatorChar));
        // The teach page is made, hidden until the portal asks for it; the same version installs nothing.
        Assert.True(obterix.VUnityInstance<TeachCtrl>.HasInstance);
        Assert.False(World.Shown("Teach"));
        Assert.False(File.Exists(Path.Combine(Application.dataPath, "PC/Editor/TeachClient.exe")));
    }

    [Fact]
    public void ANewerMainVersionDownloadsTheClientCopiesItAndStartsItsProcess()
    {
        // The update server publishes version 1.0.6; its hotfix files are on the app's file host.
        string dir = Path.Combine(Path.GetTempPath(), "pc-update-" + Environment.ProcessId);
        Directory.CreateDirectory(Path.Combine(dir, "files/GatherTeach"));
        File.WriteAllText(Path.Combine(dir, "data.json"), "{}");
        string cdn = "http://cdn.edu-content.example/hotfix";
        // The config is a positional JSON array; its Books/PC entries point at the client package
        // and its last entry is the published version.
        File.WriteAllText(Path.Combine(dir, "files/GatherTeach/hotfixUrlConf.json"), new JsonArray(
            new JsonArray("", "PC"), cdn + "/Hotfix/ios/vhotfix_all.json", cdn + "/AssetBundles", cdn + "/LuaScripts",
            cdn + "/Books/PC/AssetBundles", cdn + "/Books/PC/Hotfix/win/vhotfix_pc00_00.json", "1.0.6").ToJsonString());
        int port = World.FreePort();
        // A second server on a free port serves this folder, with its log muted.
        using var updates = new ApiServer(port, Path.Combine(dir, "data.json")) { Log = TextWriter.Null };
        updates.Start();
        // The portal's static host goes to the update server and every other host to the main test
        // server; finally restores the single catch-all route for later tests.
        Hosts.Set("static.edu-content.example=127.0.0.1:" + port + ";*=127.0.0.1:" + World.Server.Port);
        try
        {
            World.Boot(pc: true);
            string installed = Path.Combine(Application.dataPath, "PC/Editor/TeachClient.exe");
            // Waiting on the log line as well as the file means the copy is done and starting the
            // process has been tried.
            Assert.True(World.Until(() => File.Exists(installed) && World.Log.ToString().Contains("TeachClient.exe'")));

            // The expected bytes come from the test output folder; the downloaded copy and the
            // installed copy must both match them exactly.
            byte[] client = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "files/hotfix/Books/PC/AssetBundles/pc00_00/win/TeachClient.exe"));
            Assert.Equal(client, File.ReadAllBytes(World.Persistent("Books/PC/AssetBundles/pc00_00/win/TeachClient.exe")));
            Assert.Equal(client, File.ReadAllBytes(installed));
            Assert.True(File.Exists(World.Persistent("Books/PC/Hotfix/vhotfix_pc00_00.json")));
            // Starting it is reached: this system cannot run the Windows program.
            Assert.Contains("An error occurred trying to start process '" + installed + "'", World.Log.ToString());
            Assert.True(World.Shown(Portal + "/Browser"));
        }
        finally
        {
            Hosts.Set("*=127.0.0.1:" + World.Server.Port);
        }
    }

    [Fact]
    public void ThePortalOpensAKnowledgePointAndTheTeachBarLeavesIt()
    {
        Start();
        string token = World.Token("13800000001");
        // The page text is set before the lesson opens and is checked again once the lesson has
        // loaded.
        World.Input("js ToggleTeachUI {'toggle':'true','pageStr':'秦岭—淮河一线'}");
        World.Input("js OpenKPoint {'token':'" + token + "','client':'pc-01','kid':'901','bookid':'9001'}");
        Assert.False(World.Shown(Portal));
        // Token, device id and book id apply at once; the knowledge id is only checked after the
        // lesson loads.
        Assert.Equal(token, CUserInfoManager.instance.m_UserInfo.m_Token);
        Assert.Equal("pc-01", Singleton<PostMgr>.GetInst().DeviceUniqueIdentifier);
        Assert.Equal(9001, CUserInfoManager.instance.m_CurrBID);
        Assert.Equal("kpoint", Main.teachWhat_);

        Assert.True(World.Until(() => World.Shown(Lesson + "/Canvas") && !World.Shown(Loading)));
        Assert.Equal(901, CUserInfoManager.instance.m_CurrKID);
        Assert.False(World.Shown("GameManager/UIRoot/Top2/LoadImag"));
        Assert.Equal("秦岭—淮河一线", World.Text(Teach + "/Page"));

        // The page's exit runs first (the hidden browser is woken for it), then the lesson closes.
        World.Input("click " + Teach + "/Exit");
        Assert.True(World.Until(() => !World.Shown("GameManager/Main")));
        // Single proves exactly one script ran in the page: the exit call.
        Assert.Equal("Global_ExitTeach()", Browser.EvaluatedScripts.Single());
        Assert.True(World.Shown(Portal) && Main.GetComponent<Canvas>().enabled);
        Assert.Equal("", Main.teachWhat_);
        // The server records the reading's end for this phone and knowledge point 901; it may
        // arrive after the lesson closes.
        Assert.True(World.Until(() => World.Server.GetState<LessonState>("lesson").Reading.Contains(("13800000001", "end", 901))));
    }

    [Fact]
    public void ThePortalPlaysAVideoAndItsBackButtonReturnsToThePortal()
    {
        Start();
        World.Input("js PlayVideo {'url':'http://static.edu-content.example/video/qinling.mp4'}");
        Assert.False(World.Shown(Portal));
        Assert.True(World.Shown(Video + "/VCRX/Screen"));
        Assert.Equal("http://static.edu-content.example/video/qinling.mp4", Main.videoCtrl_.Url);
        Assert.True(Main.videoCtrl_.IsPlaying);
        Assert.Equal("video", Main.teachWhat_);

        World.Input("click " + Video + "/UICanvas/Panel/back");
        Assert.False(World.Shown(Video));
        Assert.False(Main.videoCtrl_.IsPlaying);
        Assert.True(World.Shown(Portal));
        Assert.Equal("", Main.teachWhat_);
    }

    [Fact]
    public void TheTeachBarsPrevNextAndExitAskThePagesFunctions()
    {
        Start();
        World.Input("js ToggleTeachUI {'toggle':'true','pageStr':'第1页'}");
        Assert.Equal("第1页", World.Text(Teach + "/Page"));

        // jsreturn presets what the page returns for a script, so the Next click finds a next page
        // and receives the new page text.
        World.Input("jsreturn Global_HasNextTeachPage() true");
        World.Input("jsreturn Global_NextTeachPage() '第2页'");
        World.Input("click " + Teach + "/Next");
        Assert.True(World.Until(() => World.Text(Teach + "/Page") == "第2页"));
        // The client asks whether a next page exists before asking for it.
        Assert.Equal(new[] { "Global_HasNextTeachPage()", "Global_NextTeachPage()" }, Browser.EvaluatedScripts);

        // The page has no page before this one.
        World.Input("click " + Teach + "/Prev");
        // No return was preset for the previous-page query, so no previous page is found; the
        // half-second wait lets any wrong page change show before the text is checked.
        Assert.True(World.Until(() => Browser.EvaluatedScripts.Count == 3));
        World.Wait(0.5f);
        Assert.Equal("Global_HasPreTeachPage()", Browser.EvaluatedScripts.Last());
        Assert.Equal("第2页", World.Text(Teach + "/Page"));

        World.Input("js ModifyTeachPageStr {'pageStr':'第5页'}");
        Assert.Equal("第5页", World.Text(Teach + "/Page"));

        World.Input("click " + Teach + "/Exit");
        Assert.True(World.Until(() => Browser.EvaluatedScripts.Last() == "Global_ExitTeach()"));
        Assert.True(World.Shown(Portal));
        World.Input("js ToggleTeachUI {'toggle':'false'}");
        Assert.False(World.Shown("Teach"));
    }

    [Fact]
    public void ThePortalRefreshesLogsOutTogglesItsExitButtonAndClearsItsCacheWhenItCloses()
    {
        Start();
        // Counts log lines for the portal page's URL prefix: boot gives one, and RefreshH5 and
        // U3D_BeforeLogout each reload it.
        int Loads() => World.LogCount("Browser: loaded http://static.edu-content.example/GatherTeach/index.html?a=");
        Assert.Equal(1, Loads());
        World.Input("js RefreshH5");
        Assert.Equal(2, Loads());
        World.Input("js U3D_BeforeLogout");
        Assert.Equal(3, Loads());
        // The reloaded page's calls still reach the program.
        World.Input("js ToggleUnityExitButton {'type':'true'}");
        Assert.True(World.Shown(Portal + "/Back"));
        World.Input("js ToggleUnityExitButton {'type':'false'}");
        Assert.False(World.Shown(Portal + "/Back"));

        // A file in each folder makes the removals below act on non-empty folders.
        foreach (string dir in new[] { "ZFBrowser/Cache", "ZFBrowser/GPUCache", "ZFBrowser/Local Storage", "knowledge" })
        {
            Directory.CreateDirectory(World.Persistent(dir));
            File.WriteAllText(World.Persistent(dir + "/f"), "x");
        }
        World.Input("js ClearAllCookies");
        // Clearing cookies alone leaves the cache folders; they go only when the portal object is
        // destroyed.
        Assert.True(Directory.Exists(World.Persistent("ZFBrowser/Cache")));
        UnityEngine.Object.Destroy(Main.gameObject);
        World.Wait(0.1f);
        Assert.Contains("Browser: all cookies cleared", World.Log.ToString());
        // Cache, GPUCache and knowledge are removed, while Local Storage is kept.
        Assert.False(Directory.Exists(World.Persistent("ZFBrowser/Cache")) || Directory.Exists(World.Persistent("ZFBrowser/GPUCache")));
        Assert.True(Directory.Exists(World.Persistent("ZFBrowser/Local Storage")));
        Assert.False(Directory.Exists(World.Persistent("knowledge")));
    }

    [Fact]
    public void MinimisingLeavesThePortalAndQuittingEndsTheProgramTwoSecondsLater()
    {
        Start();
        World.Input("js Destop");
        Assert.True(World.Shown(Portal));
        World.Input("js QuitApp");
        // QuitApp asks to quit about two seconds later: not yet at 1.5 s, done by 2.5 s.
        World.Wait(1.5f);
        Assert.False(Engine.QuitRequested);
        World.Wait(1);
        Assert.True(Engine.QuitRequested);
    }
}
