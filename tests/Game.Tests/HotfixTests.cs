/*
 * Tests the hotfix update path. Opening a lesson fetches the shared manifest and the lesson
 * manifest, compares each with the copy saved under the persistent path and downloads only new and
 * changed files. It deletes files the new manifest dropped, then loads the lesson's bundles and
 * runs its Lua. Put seeds an earlier state in the persistent tree, Served reads the host's copy,
 * and Mark with Fetched read the URLs logged after a point, so a test can check exactly what one
 * open downloads. Other tests call Main's manifest diff, size and merge functions directly, and
 * check the lesson game's scores and the local lesson test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using LitJson;
using StandIn.Server;
using UnityEngine;
using Xunit;

/// <summary>
/// The hotfix engine and the geography hotfix lesson (kid 901 in data.lessons.geography.json, its
/// files in the server's files/hotfix/): manifests, downloads under the persistent path, bundles,
/// the lesson's Lua, the game's scores, and the local lesson test.
/// </summary>
public class HotfixTests
{
    const string Home = "GameManager/UIRoot/Bot/HomePanel";
    const string Loading = "GameManager/UIRoot/Top2/LoadingPanel";
    const string Lesson = "GameManager/Main/GeoMain(Clone)";
    const string Game = Lesson + "/Canvas";
    /// <summary>
    /// Every fetched URL is expected to start with this base, and the two manifest paths below sit
    /// under it in the ios layout.
    /// </summary>
    const string Host = "http://static.edu-content.example/hotfix/";
    const string AllManifest = "Hotfix/ios/vhotfix_all.json";
    const string LessonManifest = "Books/geo_8_1/Hotfix/ios/vhotfix_geo_8_1_01.json";

    /// <summary>Where the engine saves a manifest: the served path without the platform folder.</summary>
    static string Saved(string manifest) => manifest.Replace("/ios/", "/");

    /// <summary>A file of the served hotfix set; the persistent tree mirrors its layout.</summary>
    static byte[] Served(string path) => File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "files/hotfix", path));

    /// <summary>
    /// Parses and re-serializes with LitJson, so the served and saved manifests are compared by
    /// content and not by their formatting.
    /// </summary>
    static string Json(byte[] data) => JsonMapper.ToObject(Encoding.UTF8.GetString(data)).ToJson();

    /// <summary>JSON written with single quotes.</summary>
    static JsonData J(string json) => JsonMapper.ToObject(json.Replace('\'', '"'));

    /// <summary>Each module's files, e.g. "AssetBundles:b LuaScripts:x.lua".</summary>
    static string Files(Dictionary<string, List<string>> mods) =>
        string.Join(" ", mods.OrderBy(m => m.Key).Select(m => m.Key + ":" + string.Join(",", m.Value)));

    /// <summary>The URLs the hotfix engine fetched since the log's mark, in the order it asked.</summary>
    static string[] Fetched(int mark) => World.Log.ToString().Substring(mark).Split('\n')
        .Where(l => l.Contains("url--")).Select(l => l.Substring(l.IndexOf("url--") + 5).Trim()).ToArray();

    /// <summary>
    /// The log's length at this moment; Fetched reads only text written after it, so URLs fetched
    /// by earlier opens are not counted.
    /// </summary>
    static int Mark() => World.Log.GetStringBuilder().Length;

    /// <summary>Opens the geography lesson and waits through its intro to the game.</summary>
    static void OpenGeography()
    {
        World.OpenKnowledgePoint(901);
        // The wait has two stages: first the lesson object must be present with the loading panel
        // gone, then its game canvas must appear, which happens after the intro.
        Assert.True(World.Until(() => World.Shown(Lesson) && !World.Shown(Loading)));
        Assert.True(World.Until(() => World.Shown(Game)));
    }

    /// <summary>Puts a file under the persistent path, as an earlier update would have left it.</summary>
    static void Put(string path, byte[] data)
    {
        // WriteAllBytes does not create folders, so the file's folder under the persistent path is
        // made first.
        Directory.CreateDirectory(Path.GetDirectoryName(World.Persistent(path)));
        File.WriteAllBytes(World.Persistent(path), data);
    }

    static void Put(string path, string text) => Put(path, Encoding.UTF8.GetBytes(text));

    [Fact]
    public void TheGeographyLessonDownloadsItsFilesLoadsItsBundlesAndRunsItsLua()
    {
        World.BootToHome();
        OpenGeography();

        foreach (string file in new[] { "AssetBundles/all/ios/common.unity3d", "LuaScripts/common/UI.lua",
            "Books/geo_8_1/AssetBundles/geo_8_1_01/ios/geo_8_1_01.unity3d", "LuaScripts/geo_8_1_01/GeoMain.lua",
            "LuaScripts/geo_8_1_01/Card.lua", "LuaScripts/geo_8_1_01/Game.lua" })
        {
            // Each downloaded file must equal the served bytes exactly, and each manifest must be
            // saved without its ios folder, with content equal to the served one.
            Assert.Equal(Served(file), File.ReadAllBytes(World.Persistent(file)));
        }
        foreach (string manifest in new[] { AllManifest, LessonManifest })
        {
            Assert.Equal(Json(Served(manifest)), Json(File.ReadAllBytes(World.Persistent(Saved(manifest)))));
        }

        // The lesson brings its own camera, and the main camera is expected to be off while the
        // lesson runs.
        Assert.True(World.Shown("GameManager/Main/LessonCamera(Clone)"));
        Assert.False(World.Shown("GameManager/Main Camera"));
        Assert.False(World.Shown(Lesson + "/Intro"));
        Assert.Equal("得分：0", World.Text(Game + "/Score"));

        World.Input("click " + Game + "/Submit");
        // A guest's submit must end with the tip that the score could not be saved and that the
        // user should log in.
        Assert.True(World.Until(() => World.Text(Game + "/Tip") == "成绩保存失败，请先登录"));
    }

    [Fact]
    public void AnOlderCopyGetsOnlyItsChangedAndNewFilesLosesRemovedOnesAndASecondOpenDownloadsNothing()
    {
        World.BootToHome();
        // The device holds the shared set as served and an older copy of the lesson: GeoMain.lua
        // has changed since, Card.lua is new, Old.lua is gone.
        Put(Saved(AllManifest), Served(AllManifest));
        foreach (string file in new[] { "AssetBundles/all/ios/common.unity3d", "LuaScripts/common/UI.lua", "LuaScripts/PC/Teach.lua",
            "Books/geo_8_1/AssetBundles/geo_8_1_01/ios/geo_8_1_01.unity3d", "LuaScripts/geo_8_1_01/Game.lua" })
        {
            Put(file, Served(file));
        }
        // Manifest entries are [md5, size] pairs, as Row builds them, so changing only
        // GeoMain.lua's hash makes that file count as changed.
        JsonData old = JsonMapper.ToObject(Json(Served(LessonManifest)));
        old["LuaScripts"].Remove("geo_8_1_01/Card.lua");
        old["LuaScripts"]["geo_8_1_01/GeoMain.lua"][0] = "00000000000000000000000000000000";
        old["LuaScripts"]["geo_8_1_01/Old.lua"] = J("['11111111111111111111111111111111', 6]");
        Put(Saved(LessonManifest), old.ToJson());
        Put("LuaScripts/geo_8_1_01/GeoMain.lua", "-- 旧版");
        Put("LuaScripts/geo_8_1_01/Old.lua", "-- 旧版");
        int mark = Mark();

        OpenGeography();
        // The expected order is the two manifests, then only GeoMain.lua and Card.lua; the
        // unchanged bundles and Game.lua are not fetched again.
        Assert.Equal(new[] { Host + AllManifest, Host + LessonManifest, Host + "LuaScripts/geo_8_1_01/GeoMain.lua", Host + "LuaScripts/geo_8_1_01/Card.lua" },
            Fetched(mark));
        Assert.Equal(Served("LuaScripts/geo_8_1_01/GeoMain.lua"), File.ReadAllBytes(World.Persistent("LuaScripts/geo_8_1_01/GeoMain.lua")));
        Assert.Equal(Served("LuaScripts/geo_8_1_01/Card.lua"), File.ReadAllBytes(World.Persistent("LuaScripts/geo_8_1_01/Card.lua")));
        // Old.lua is listed only in the older manifest, so it is deleted, and the saved lesson
        // manifest is replaced by the served one.
        Assert.False(File.Exists(World.Persistent("LuaScripts/geo_8_1_01/Old.lua")));
        Assert.Equal(Json(Served(LessonManifest)), Json(File.ReadAllBytes(World.Persistent(Saved(LessonManifest)))));

        World.Input("click " + Game + "/Back");
        Assert.True(World.Until(() => World.Shown(Home) && !World.Shown(Lesson)));
        mark = Mark();
        OpenGeography();
        // On the second open the saved manifests already match the served ones, so only the two
        // manifests are fetched.
        Assert.Equal(new[] { Host + AllManifest, Host + LessonManifest }, Fetched(mark));

        // The lesson closed its loading screen, so it is not given up as a stalled load.
        World.Wait(65);
        Assert.True(World.Shown(Game));
    }

    [Fact]
    public void AManifestPathOutsideItsFolderIsNeitherWrittenNorDeleted()
    {
        World.BootToHome();
        // An older manifest of the lesson names a file beside the Lua folder as removed since.
        Put("victim.txt", "留着");
        // The saved 02 manifest lists ../victim.txt under LuaScripts, a path that leads out of the
        // Lua folder. The wait below ends once the saved copy has been replaced by a manifest
        // containing "escape", which the log check expects as ../escape.lua.
        Put("Books/geo_8_1/Hotfix/vhotfix_geo_8_1_02.json", J("{'kpoint':'geo_8_1_02','geo_8_1/AssetBundles':{},"
            + "'LuaScripts':{'../victim.txt':['11111111111111111111111111111111',6]}}").ToJson());

        World.OpenKnowledgePoint(902);
        Assert.True(World.Until(() => File.ReadAllText(World.Persistent("Books/geo_8_1/Hotfix/vhotfix_geo_8_1_02.json")).Contains("escape")));

        string log = World.Log.ToString();
        // Both outside paths are refused with a log line: neither the deletion nor the download
        // happens, so victim.txt stays and escape.lua is never written.
        Assert.Contains("Invalid hotfix file path ../victim.txt", log);
        Assert.Contains("Invalid hotfix file path ../escape.lua", log);
        Assert.True(File.Exists(World.Persistent("victim.txt")));
        Assert.False(File.Exists(World.Persistent("escape.lua")));
    }

    [Fact]
    public void TheLessonsGameSavesTheScoreAndShowsEachPlayersBestInTheRanks()
    {
        World.BootToHome("13800000001");
        // Two scores for one other player are added; the ranks must show only that player's best,
        // 30.
        World.Server.GetState<GameState>("game").Scores.Add(("13900000002", "小红", "geo_8_1_01", 30));
        World.Server.GetState<GameState>("game").Scores.Add(("13900000002", "小红", "geo_8_1_01", 10));
        OpenGeography();

        // Each card dropped on its right region adds 10. A wrong drop shows a tip, adds nothing
        // and puts the card back, which the test checks by its x matching the Beijing card's.
        World.Input("drag " + Game + "/Cards/Harbin " + Game + "/North");
        Assert.Equal("得分：10", World.Text(Game + "/Score"));
        World.Input("drag " + Game + "/Cards/Haikou " + Game + "/North");
        Assert.Equal("再想想：它不在北方地区", World.Text(Game + "/Tip"));
        Assert.Equal(World.Find(Game + "/Cards/Beijing").transform.position.x, World.Find(Game + "/Cards/Haikou").transform.position.x);
        World.Input("drag " + Game + "/Cards/Haikou " + Game + "/South");
        Assert.Equal("得分：20", World.Text(Game + "/Score"));

        World.Input("click " + Game + "/Submit");
        Assert.True(World.Until(() => World.Text(Game + "/Ranks") != ""));
        Assert.Equal("成绩已保存", World.Text(Game + "/Tip"));
        // Ranks list each player's best score, highest first, so the other player's 30 comes above
        // this user's 20; this user's score must also be stored in the server's game state.
        Assert.Equal("1. 小红 30分\n2. 小明 20分", World.Text(Game + "/Ranks"));
        Assert.Contains(("13800000001", "小明", "geo_8_1_01", 20), World.Server.GetState<GameState>("game").Scores);

        World.Input("click " + Game + "/Back");
        Assert.True(World.Until(() => World.Shown(Home)));
        // Leaving removes the Main root and turns the main camera back on. The server must then
        // receive an end reading record for kid 901 under this user.
        Assert.False(World.Shown("GameManager/Main"));
        Assert.True(World.Shown("GameManager/Main Camera"));
        Assert.True(World.Until(() => World.Server.GetState<LessonState>("lesson").Reading.Contains(("13800000001", "end", 901))));
    }

    [Fact]
    public void ManifestsDiffByFileAndMd5AndAKPointsOwnEntriesWinAMerge()
    {
        World.Boot();
        JsonData old = J("{'kpoint':'k','AssetBundles':{'a':['1',1],'b':['2',2]},'LuaScripts':{'x.lua':['3',3]}}");
        JsonData now = J("{'kpoint':'k','AssetBundles':{'a':['1',1],'b':['9',20],'c':['4',40]},'LuaScripts':{},'geo/AssetBundles':{'d':['5',50]}}");

        Assert.Equal("AssetBundles:c geo/AssetBundles:d LuaScripts:", Files(Main.CalAddedFiles(old, now)));
        Assert.Equal("AssetBundles: LuaScripts:x.lua", Files(Main.CalRemovedFiles(old, now)));
        Assert.Equal("AssetBundles:b geo/AssetBundles: LuaScripts:", Files(Main.CalModifiedFiles(old, now)));

        // What is still to download: the changed and new files of each saved manifest, by size.
        Put("Hotfix/vhotfix_k.json", old.ToJson());
        JsonData book = J("{'kpoint':'k2','geo/AssetBundles':{'d':['5',50]},'LuaScripts':{'y.lua':['6',6]}}");
        // Trace: the saved k manifest is old, so against now the changed b (20) and the new c (40)
        // and d (50) are due. Nothing is saved for k2, so all of book's files are due: d (50) and
        // y.lua (6). That gives 110 + 56 = 166.
        Assert.Equal((20 + 40 + 50) + (50 + 6), Main.NeedDownloadBytes(now, book, "", "geo"));

        JsonData kpoint = J("{'kpoint':'k','LuaScripts':{'a.lua':['1',1]}}");
        // Where both hold a.lua, the kpoint's own entry wins; the shared b.lua and the c bundle
        // are added. The last assert expects the kpoint argument itself to be left as it was.
        JsonData merged = Main.MergeHotfix(kpoint, J("{'kpoint':'all','LuaScripts':{'a.lua':['9',9],'b.lua':['2',2]},'AssetBundles':{'c':['3',3]}}"));
        Assert.Equal(J("{'kpoint':'k','LuaScripts':{'a.lua':['1',1],'b.lua':['2',2]},'AssetBundles':{'c':['3',3]}}").ToJson(), merged.ToJson());
        Assert.Equal(J("{'kpoint':'k','LuaScripts':{'a.lua':['1',1]}}").ToJson(), kpoint.ToJson());
    }

    /// <summary>
    /// Builds a manifest entry of [md5 hex, byte length] for the given text, so the local manifests
    /// agree with the files put beside them.
    /// </summary>
    static string Row(string text)
    {
        byte[] data = Encoding.UTF8.GetBytes(text);
        return "['" + GenHotfixConf.CalMD5HashString(data) + "'," + data.Length + "]";
    }

    [Fact]
    public void TheLocalLessonTestUpdatesFromTheLocalDatabaseAndLoadsTheLesson()
    {
        World.Boot();
        string lua = "function Start() self.transform:Find('Text'):GetComponent(typeof(CS.UnityEngine.UI.Text)).text = '本地课件' end";
        string bundle = J("{'name':'k3.unity3d','assets':{'K3':{'name':'K3','components':[{'type':'VLuaBehaviour','fields':{'luaScript_':'k3/Main'}}],"
            + "'children':[{'name':'Text','components':[{'type':'Text'}]}]}}}").ToJson();
        World.PutLocal("LuaScripts/k3/Main.lua", lua);
        World.PutLocal("AssetBundles/k3/android/k3.unity3d", bundle);
        World.PutLocal("Hotfix/android/vhotfix_all.json", J("{'kpoint':'all','AssetBundles':{},'LuaScripts':{}}").ToJson());
        World.PutLocal("Hotfix/android/vhotfix_k3.json", J("{'kpoint':'k3','AssetBundles':{'k3/android/k3.unity3d':" + Row(bundle) + "},'LuaScripts':{'k3/Main.lua':" + Row(lua) + "}}").ToJson());
        JsonData conf = J("{'Base':{'info':[{'kpoint':'k3'}],'others':[{}]}}");
        // initABAssets is stored as a JSON string, not as a nested array, because ToJson
        // serializes it before it is assigned.
        conf["Base"]["others"][0]["initABAssets"] = J("[['k3/android/k3.unity3d',['K3'],'']]").ToJson();
        World.PutLocal("KnowledgePointConfs/k3.json", conf.ToJson());

        // After booting into the LocalTest scene, the test expects the local files copied to the
        // persistent path and the K3 prefab made, with its Lua setting the child Text.
        World.Boot(true, false, "LocalTest");

        Assert.True(World.Until(() => World.Text("LocalTest/K3(Clone)/Text") == "本地课件"));
        Assert.Equal(lua, File.ReadAllText(World.Persistent("LuaScripts/k3/Main.lua")));
        Assert.Equal(bundle, File.ReadAllText(World.Persistent("AssetBundles/k3/android/k3.unity3d")));
        // The manifests are saved without their android folder, just as the ios manifests are in
        // the download tests.
        Assert.True(File.Exists(World.Persistent("Hotfix/vhotfix_k3.json")) && File.Exists(World.Persistent("Hotfix/vhotfix_all.json")));
    }
}
