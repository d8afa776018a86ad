using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using StandIn;
using StandIn.Server;
using UnityEngine;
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
                var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
                probe.Start();
                int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                s_Server = new ApiServer(port) { Log = TextWriter.Synchronized(new StringWriter()) };
                s_Server.Start();
                Hosts.Set("*=127.0.0.1:" + port);
            }
            return s_Server;
        }
    }

    /// <summary>
    /// Starts the program as the start command does. A restart keeps the device's data folder.
    /// </summary>
    public static void Boot(bool restart = false, bool pc = false)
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
        GameStart.Boot(pc);
        for (int i = 0; i < 3; i++) Engine.Step();
    }

    /// <summary>Runs one input line and the frames its gesture takes.</summary>
    public static void Input(string line)
    {
        Device.Execute(line);
        Engine.RunUntil(() => !Pointer.Busy, 5);
        Engine.Step();
    }

    public static void Wait(float seconds) => Engine.Run(seconds);

    /// <summary>Runs frames until the condition holds; false if it did not within the real-time limit.</summary>
    public static bool Until(Func<bool> condition, float realSeconds = 10) => Engine.RunUntil(condition, realSeconds);

    public static GameObject Find(string path) => Device.Find(path);

    public static bool Shown(string path) => Find(path) != null;

    /// <summary>
    /// Boots to the home page: as a guest through the login page's Skip, or, given a phone, as that
    /// user of the server's data with the session a login leaves (a token the server knows, then
    /// event 202 with true).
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
            Singleton<EventMgr>.GetInst().EventTrigger<bool>(EventCode.APP_PREPARE_FINISH, true);
        }
        Assert.True(Until(() => Shown("GameManager/UIRoot/Bot/HomePanel")));
    }

    /// <summary>A fresh token the server knows for the user of its data with this phone.</summary>
    public static string Token(string phone)
    {
        var user = (JsonObject)Server.Data["users"].AsArray().First(u => (string)u["Phone"] == phone);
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
}
