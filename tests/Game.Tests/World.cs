using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using LitJson;
using StandIn;
using StandIn.Server;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The program as a test runs it: the start's boot over a fresh data folder, the shared stand-in
/// API server, and the device's input lines.
/// </summary>
public static class World
{
    static readonly string s_DataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);
    static ApiServer s_Server;
    const string LessonWindow = "GameManager/UIRoot/Bot/KnowleageWindow";

    public static StringWriter Log { get; private set; } = new StringWriter();

    static World()
    {
        Environment.SetEnvironmentVariable("UNITY_DATA_DIR", s_DataDir);
    }

    /// <summary>The stand-in API server, started once; the code's hosts point at it.</summary>
    public static ApiServer Server
    {
        get
        {
            if (s_Server == null)
            {
                int port = FreePort();
                s_Server = new ApiServer(port) { Log = TextWriter.Synchronized(new StringWriter()) };
                s_Server.Start();
                Hosts.Set("*=127.0.0.1:" + port);
            }
            return s_Server;
        }
    }

    /// <summary>A port of this machine nothing listens on.</summary>
    public static int FreePort()
    {
        var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        probe.Start();
        int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    /// <summary>
    /// Starts the program as the start command does (with `--scene` for scenes). A restart keeps
    /// the device's data folder.
    /// </summary>
    public static void Boot(bool restart = false, bool pc = false, params string[] scenes)
    {
        if (!restart && Directory.Exists(s_DataDir))
        {
            Directory.Delete(s_DataDir, true);
        }
        Log = new StringWriter();
        Console.SetOut(Log);
        Device.Output = Log;
        CUserInfoManager.instance = new CUserInfoManager();
        CKnowledgeABManager.instance = new CKnowledgeABManager();
        Singleton<EventMgr>.GetInst().Clear();
        Pointer.Reset();
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        GameStart.Boot(pc, scenes);
        for (int i = 0; i < 3; i++) Engine.Step();
    }

    /// <summary>Runs one input line and the frames its gesture takes.</summary>
    public static void Input(string line)
    {
        Device.Execute(line);
        Settle();
    }

    /// <summary>Runs the frames the pointer's gesture takes, and one more.</summary>
    public static void Settle()
    {
        Engine.RunUntil(() => !Pointer.Busy, 5);
        Engine.Step();
    }

    public static void Wait(float seconds) => Engine.Run(seconds);

    /// <summary>Runs frames until the condition holds; false if it did not within the real-time limit.</summary>
    public static bool Until(Func<bool> condition, float realSeconds = 10) => Engine.RunUntil(condition, realSeconds);

    public static GameObject Find(string path) => Device.Find(path);

    public static bool Shown(string path) => Find(path) != null;

    /// <summary>The text shown at path, or null when nothing is shown there.</summary>
    public static string Text(string path) => Find(path)?.GetComponent<Text>().text;

    /// <summary>The common tip's text, or null when no tip is shown.</summary>
    public static string Tip => Text("GameManager/UIRoot/Top2/CommonTips/Tips/Text");

    /// <summary>How often the phrase is in the log.</summary>
    public static int LogCount(string phrase) => Log.ToString().Split(phrase).Length - 1;

    /// <summary>A path under the device's persistent data folder.</summary>
    public static string Persistent(string path) => Path.Combine(Application.persistentDataPath, path);

    /// <summary>Puts a file into the editor's local database beside the project.</summary>
    public static void PutLocal(string path, string text)
    {
        string file = Path.Combine(LocalDBMgr.LocalDBPath, path);
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, text);
    }

    /// <summary>Calls the web API through the app's client and waits for the reply.</summary>
    public static JsonData Call(Action<Action<JsonData>> request)
    {
        JsonData reply = null;
        request(json => reply = json);
        Assert.True(Until(() => reply != null));
        return reply;
    }

    /// <summary>One swipe of the start guide to its next page.</summary>
    public static void SwipeGuide()
    {
        Input("drag GuideScrollView/Right GuideScrollView/Left");
        Wait(1);
    }

    /// <summary>Swipes the start guide to its last page and clicks its Start: the login choice opens.</summary>
    public static void PassGuide()
    {
        SwipeGuide();
        SwipeGuide();
        Input("click Start");
    }

    /// <summary>
    /// Boots to the home page: as a guest through the login page's Skip, or, given a phone, as that
    /// user of the server's data with the session a login leaves (a token the server knows, the
    /// user's info, then event 202 with true).
    /// </summary>
    public static void BootToHome(string phone = null)
    {
        _ = Server;
        Boot();
        if (phone == null)
        {
            Singleton<EventMgr>.GetInst().EventTrigger<int>(EventCode.APP_GOTOLOGIN, 0);
            Input("click GameManager/UIRoot/Mid/LoginPlane/Skip");
        }
        else
        {
            CUserInfoManager.instance.m_UserInfo.m_Token = Token(phone);
            CUserInfoManager.instance.m_UserInfo = Call(cb => Singleton<PostMgr>.GetInst().GetUserInfo(cb))["data"].GetUserInfo();
            Singleton<EventMgr>.GetInst().EventTrigger<bool>(EventCode.APP_PREPARE_FINISH, true);
        }
        Assert.True(Until(() => Shown("GameManager/UIRoot/Bot/HomePanel")));
    }

    /// <summary>
    /// The user of the server's data with this phone, or null; with create, a missing one is made
    /// as a first login makes it.
    /// </summary>
    public static JsonObject User(string phone, bool create = false)
    {
        JsonArray users = Server.Data["users"].AsArray();
        JsonObject user = users.OfType<JsonObject>().FirstOrDefault(u => (string)u["Phone"] == phone);
        if (user == null && create)
        {
            user = new JsonObject { ["Id"] = users.Count + 1, ["Phone"] = phone, ["NickName"] = "用户" + phone.Substring(7),
                ["GradeId"] = "null", ["GradeName"] = "", ["FreeUntil"] = DateTime.Now.AddDays(7).ToString("s"), ["IsFree"] = true };
            users.Add(user);
        }
        return user;
    }

    /// <summary>A fresh token the server knows for the user of its data with this phone.</summary>
    public static string Token(string phone)
    {
        JsonObject user = User(phone) ?? throw new InvalidOperationException("No user with the phone " + phone);
        string token = Guid.NewGuid().ToString("N");
        Server.GetState<AccountState>("account").Tokens[token] = user;
        return token;
    }

    /// <summary>Opens a knowledge point as a search result does: it becomes the current one and its window opens.</summary>
    public static void OpenKnowledgePoint(int kid)
    {
        CUserInfoManager.instance.m_CurrKID = kid;
        Singleton<EventMgr>.GetInst().EventTrigger<int>(EventCode.KNOWLEDGEPOINTWINDOW_OPEN, kid);
    }

    /// <summary>The lesson window (the generic one unless named) is up and the loading screen gone.</summary>
    public static bool Loaded(string window = LessonWindow) =>
        Shown(window) && !Shown("GameManager/UIRoot/Top2/LoadingPanel");

    /// <summary>Waits until the lesson is loaded, then a moment for its start.</summary>
    public static void WaitLoaded(string window = LessonWindow)
    {
        Assert.True(Until(() => Loaded(window)));
        Wait(0.2f);
    }
}

/// <summary>The objects of the open lesson, by their ids in the lesson's data.</summary>
public static class LessonObjects
{
    public static GameObject Target(int id) => CKnowledgeManager.instance.GetKnowledgeTargrt(id);

    /// <summary>A lesson object is shown: active, and not scaled away as a hidden one is.</summary>
    public static bool Visible(int id)
    {
        GameObject go = Target(id);
        return go != null && go.activeInHierarchy && go.transform.localScale != Vector3.zero;
    }

    public static string TextOf(int id) => Target(id).GetComponent<CKText>().m_Text.text;
}
