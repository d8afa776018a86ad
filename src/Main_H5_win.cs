/*
 * Hosts an embedded browser page inside Unity and bridges it to the game. On creation, the page
 * stays hidden until two things have happened: the game manager exists, and a chain of JSON
 * configuration downloads has been fed into the knowledge manager. Start points the browser at the
 * page URL and registers named C# callbacks. Page script calls those callbacks to open knowledge
 * points, play videos, toggle UI, clear cached data or quit. Most callbacks receive a single JSON
 * string in args[0]. The shared field teachWhat_ records which non-browser view is in front. After
 * a versioned hotfix, the code waits for a downloaded executable, copies it, launches it and quits
 * the app.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using System.IO;
using LitJson;
using obterix;
using ZenFulcrum.EmbeddedBrowser;

/// <summary>
/// Single-instance component reached elsewhere through Instance; its GameObject and Canvas are the
/// browser view that ToggleBrowser shows and hides.
/// </summary>
public class Main_H5_win : VUnityInstance<Main_H5_win>
{
    //ZFBrowser
    public Browser browser_;
    /// <summary>
    /// Read once in _OnCreate to maximize the application window.
    /// </summary>
    public bool isFullWindowed_;
    /// <summary>
    /// Loading overlay looked up in Start; shown when a 3D load begins and hidden when loading
    /// toggles off.
    /// </summary>
    GameObject blockUI_;
    /// <summary>
    /// Base page address; every load appends an a=&lt;seconds&gt; query, so each load requests a
    /// distinct URL.
    /// </summary>
    public string url_;
    public string appWindowName_ = "";

    public bool useTeachUI_;
    /// <summary>
    /// "kpoint" or "video" while that view replaces the browser, and empty once the browser is
    /// shown again.
    /// </summary>
    public string teachWhat_;

    /// <summary>
    /// Set by page script and acted on only in _OnDestroy, so cookies and cache folders are wiped
    /// at shutdown rather than while the page is running.
    /// </summary>
    bool clearCache_ = false;

    public Button backExit_;
    public VCRX videoCtrl_;
    /// <summary>
    /// Guards the video back-button listener so it is added only once, however many videos are
    /// played.
    /// </summary>
    bool hasInitVideoCtrl_ = false;

    /// <summary>
    /// Compared with the main version in the hotfix configuration; an empty value skips the
    /// versioned zip download.
    /// </summary>
    public string version_;

    public string HotfixURLConf = "http://static.edu-content.example/GatherTeach/hotfixUrlConf.json"; 

    public string EXEName = "TeachClient.exe";
    /// <summary>
    /// Location the downloaded executable is expected to appear; EXEPath_Open is the copy under
    /// dataPath that is actually launched.
    /// </summary>
    public string EXEPath { get { return $"{LoadAB.ABRootPath_Persistent( "PC" )}/{"pc00_00/win"}/{EXEName}"; } }
    public string EXEPath_Open { get { return $"{UnityEngine.Application.dataPath}/{"PC/Editor"}/{EXEName}"; } }

    protected override void _OnCreate()
    {
        // The browser is kept hidden until the hotfix callback runs; each path through Hotfix ends
        // in onDone, including download failures, so the page is always revealed eventually.
        DontDestroyOnLoad(gameObject);

        browser_ = transform.GetComponentInChildren<Browser>(true);
        browser_.gameObject.SetActive(false);
        StartCoroutine(rWaitInit(
            () =>
            {
                Hotfix(HotfixURLConf, () =>
                {
                    if (useTeachUI_)
                        TeachCtrl.Create();
                    browser_.gameObject.SetActive(true);
                });
            }
        ));

        if ( isFullWindowed_ )
            WindowsCtrl.AppMaxSize();
        if ( !string.IsNullOrEmpty( appWindowName_ ) )
            WindowsCtrl.AppWindowText( appWindowName_ );
    }

    /// <summary>
    /// Polls once per frame until CGameManager.instance is non-null, then runs onDone; it has no
    /// timeout.
    /// </summary>
    System.Collections.IEnumerator rWaitInit(System.Action onDone)
    {
        while (true)
        {
            if (CGameManager.instance != null)
                break;
            yield return null;
        }
        onDone();
    }

    protected override void _OnDestroy()
    {
        // Deferred clear requested earlier by ClearAllCookies.
        if(clearCache_)
            _ClearAllCookies();
    }

    #region Cache paths

    /// <summary>
    /// Profile directory handed to BrowserNative in Start; the cache folders below are subfolders
    /// of it.
    /// </summary>
    static string ProfilePath { get { return $"{Application.persistentDataPath}/{"ZFBrowser"}"; } }

    static string BlobStoragePath { get { return $"{ProfilePath}/{"blob_storage"}"; } }
    static string CachePath { get { return $"{ProfilePath}/{"Cache"}"; } }
    static string CodeCachePath { get { return $"{ProfilePath}/{"Code Cache"}"; } }
    static string GPUCachePath { get { return $"{ProfilePath}/{"GPUCache"}"; } }
    static string LocalStorageCachePath { get { return $"{ProfilePath}/{"Local Storage"}"; } }
    static string SessionStorageCachePath { get { return $"{ProfilePath}/{"Session Storage"}"; } }
    /// <summary>
    /// Builds a fresh list on each access; _ClearAllCookies deletes every folder in it.
    /// </summary>
    static List<string> CachePaths { get { return new List<string>() {
        BlobStoragePath, CachePath, CodeCachePath, GPUCachePath, SessionStorageCachePath
    }; } }

    #endregion // Cache paths

    /// <summary>
    /// Whole seconds between the local clock and 1970-01-01, rounded by Convert.ToInt64; for
    /// example, a difference of 1700000000.6 seconds gives "1700000001".
    /// </summary>
    public string GetTimeStamp()
    {
        double timestamp = (DateTime.Now - new System.DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds;
        return Convert.ToInt64(timestamp).ToString();
    }

    void Start()
    {
        
        // Looks the browser up again, including inactive children, because _OnCreate deactivated
        // it.
        browser_ = transform.GetComponentInChildren<Browser>(true);
        browser_._url = $"{url_}?a={GetTimeStamp()}";

        Debug.LogError("browser_._url::" + browser_._url);
        browser_.Reload(false);
        BrowserNative.ProfilePath = ProfilePath;

        browser_.regFun += RegFun;

        // Both listeners use blockUI_ only when the events fire, so assigning it at the end of
        // Start is enough.
        Singleton<EventMgr>.GetInst().AddEventListener<int>((int)EEvent.ToggleLoading,
            (kid) => blockUI_.SetActive(false));

        // A 3D load shows the overlay and also brings the browser view back to the front.
        Singleton<EventMgr>.GetInst().AddEventListener((int)EEvent.ToggleLoadingFor3D, () =>
        {
            blockUI_.SetActive(true);
            ToggleBrowser(true);
        });

        blockUI_ = CGameManager.instance.transform.Find("UIRoot/Top2/LoadImag").gameObject;
        if (videoCtrl_ != null)
            DontDestroyOnLoad(videoCtrl_.transform.parent.gameObject);
    }

    /// <summary>
    /// The registered names are the identifiers page script calls, so they must match the page
    /// exactly, including "Destop".
    /// </summary>
    public void RegFun()
    {
        browser_.RegisterFunction("U3D_BeforeLogout", U3D_BeforeLogout);
        browser_.RegisterFunction("RefreshH5", RefreshH5);
        browser_.RegisterFunction("OpenKPoint", OpenKPoint);
        browser_.RegisterFunction("ClearAllCookies", ClearAllCookies);
        browser_.RegisterFunction("QuitApp", QuitApp);
        browser_.RegisterFunction("ToggleTeachUI", TeachCtrl.ToggleTeachUI);
        browser_.RegisterFunction("ToggleUnityExitButton", ToggleUnityExitButton);
        browser_.RegisterFunction("Destop", Destop);
        browser_.RegisterFunction("PlayVideo", PlayVideo);
        browser_.RegisterFunction("ModifyTeachPageStr", ModifyTeachPageStr);
    }

    /// <summary>
    /// Reloads the base URL with a new timestamp, then registers the same callbacks as RegFun
    /// again; args is never read, so callers may pass null.
    /// </summary>
    public void RefreshH5(JSONNode args)
    {
        Debug.LogError("RefreshH5!!!!!!!!!!!!!");
        browser_.Url = $"{url_}?a={GetTimeStamp()}";
        browser_.Reload(true);
        browser_.RegisterFunction("U3D_BeforeLogout", U3D_BeforeLogout);
        browser_.RegisterFunction("RefreshH5", RefreshH5);
        browser_.RegisterFunction("OpenKPoint", OpenKPoint);
        browser_.RegisterFunction("ClearAllCookies", ClearAllCookies);
        browser_.RegisterFunction("QuitApp", QuitApp);
        browser_.RegisterFunction("ToggleTeachUI", TeachCtrl.ToggleTeachUI);
        browser_.RegisterFunction("ToggleUnityExitButton", ToggleUnityExitButton);
        browser_.RegisterFunction("Destop", Destop);
        browser_.RegisterFunction("PlayVideo", PlayVideo);
        browser_.RegisterFunction("ModifyTeachPageStr", ModifyTeachPageStr);
    }


    public void U3D_BeforeLogout(JSONNode args)
    {
        Debug.LogError("U3D_BeforeLogout!!!!!!!!!!!!!");
        // Logging out is handled as a full page refresh.
        RefreshH5(null);
    }

    void SetToken(JSONNode args)
    {
        string token = (string)args[0];
        CUserInfoManager.instance.m_UserInfo.m_Token = token;
    }

    /// <summary>
    /// Expects args[0] to be a JSON string with token, client, kid and bookid. It hides the
    /// browser, stores the token and device id, sets the current book, and only then opens the
    /// knowledge point, since the book id is set first.
    /// </summary>
    void OpenKPoint(JSONNode args)
    {
        Debug.LogError("OpenKPoint!!!!!!!!!!!!! - " + (string)args[0]);

        var message = ((string)args[0]).ToJsonData();
        string token = message.JGetString("token");
        string client = message.JGetString("client");
        string kid = message.JGetString("kid");
        string bookid = message.JGetString("bookid");
        VLog.LogError($"enterknowledgepoint   message.Count ///  {args.Count}");
        VLog.LogError($"message.token ///  {token}");
        VLog.LogError($"message.client ///  {client}");
        VLog.LogError($"message.kid ///  {kid}");
        VLog.LogError($"message.bookid ///  {bookid}");

        ToggleBrowser(false);

        CUserInfoManager.instance.m_UserInfo.m_Token = token;
        Singleton<PostMgr>.GetInst().DeviceUniqueIdentifier = client;
        MonoSingleton<StartLoading>.GetInst().GetCurrBookID(bookid);
        MonoSingleton<StartLoading>.GetInst().OpenKPoint(kid);
        teachWhat_ = "kpoint";
    }


    /// <summary>
    /// Only raises the flag; the actual clearing happens in _ClearAllCookies when the object is
    /// destroyed.
    /// </summary>
    public void ClearAllCookies(JSONNode args)
    {
        clearCache_ = true;
    }

    void _ClearAllCookies()
    {
        // Cookies are cleared through the browser first; then the cache folders on disk are
        // deleted, then Utils.ClearCache runs.
        browser_.CookieManager.ClearAll();


        foreach (var path in CachePaths)
            LocalDBMgr.DeleteFolder(path);

        Utils.ClearCache(false);
    }

    public void QuitApp(JSONNode args)
    {
        StartCoroutine(rQuit());
        
    }

    /// <summary>
    /// Minimizes the window, waits two seconds of game time, then quits.
    /// </summary>
    System.Collections.IEnumerator rQuit()
    {
        WindowsCtrl.AppMinSize();
        yield return new WaitForSeconds(2f);
        Application.Quit();
    }

    public void ToggleUnityExitButton(JSONNode args)
    {
        Debug.LogError("ToggleUnityExitButton!!!!!!!!!!!!!");
        string json = (string)args[0];

        var message = json.ToJsonData();
        // Only the exact string "true" under "type" shows the exit button; any other value, or a
        // missing key, hides it.
        bool isOpen = message.JGetString("type") == "true";

        backExit_.gameObject.SetActive(isOpen);
    }

    public void Destop(JSONNode args)
    {
        Debug.LogError("Destop!!!!!!!!!!!!!");
        TeachCtrl.Destop();
    }

    /// <summary>
    /// Expects args[0] to be a JSON string with a url key.
    /// </summary>
    public void PlayVideo(JSONNode args)
    {
        Debug.LogError("PlayVideo!!!!!!!!!!!!!");
        
        string json = (string)args[0];

        var message = json.ToJsonData();
        string url = message.JGetString("url");

        Debug.LogError("PlayVideo - " + url);

        if (!hasInitVideoCtrl_)
        {
            hasInitVideoCtrl_ = true;

            Transform root = videoCtrl_.transform.parent;
            // The back button stops the video view, hides its root, and restores the browser,
            // which also clears teachWhat_.
            root.Find("UICanvas/Panel/back").GetComponent<Button>().onClick.AddListener(( ) =>
            {
                videoCtrl_.Toggle(false);
                root.gameObject.SetActive(false);

                teachWhat_ = "";
                ToggleBrowser(true);
            });
        }
        ToggleBrowser(false);
        videoCtrl_.Toggle(true);

        videoCtrl_.PlayVedio(url);

        teachWhat_ = "video";
    }

    /// <summary>
    /// Closes the video like the back button does but leaves the browser hidden; the caller decides
    /// what to show next.
    /// </summary>
    public void CloseVideo()
    {
        Transform root = videoCtrl_.transform.parent;
        videoCtrl_.Toggle(false);
        root.gameObject.SetActive(false);

        teachWhat_ = "";
    }

    public void ModifyTeachPageStr(JSONNode args)
    {
        Debug.LogError( "ModifyTeachPageStr!!!!!!!!!!!!!" );

        // Passes only the pageStr value from the JSON in args[0].
        TeachCtrl.ModifyTeachPageStr( ( (string)args[ 0 ] ).ToJsonData().JGetString( "pageStr" ) );
    }

    /// <summary>
    /// Deactivating this GameObject hides the whole browser view. Showing it also re-enables its
    /// Canvas and resets teachWhat_ to empty.
    /// </summary>
    public void ToggleBrowser(bool toggle)
    {
        gameObject.SetActive(toggle);

        Debug.LogError("ToggleBrowser - " + toggle);
        if (toggle)
        {
            teachWhat_ = "";
            gameObject.GetComponent<Canvas>().enabled = true;
        }
    }

    public bool IsBrowserActive { get { return gameObject.activeSelf; } }

    /// <summary>
    /// Runs script in the page; onReturn receives the script's result once evaluation completes.
    /// </summary>
    public void EvalJS(string js, Action<JSONNode> onReturn)
    {
        browser_.EvalJS( js, "scripted command" ).Then( onReturn ).Done();
    }

    /// <summary>
    /// Wraps the whole configuration as one JSON text, producing
    /// {"Base":{"info":[{"hotfixURLConf":"&lt;serialized config&gt;"}]}}.
    /// </summary>
    public static JsonData ActLikeKConf(JsonData hotfixURLConf)
    {
        JsonData kconf = new JsonData();
        JsonData tmpJsonKConfBase = new JsonData();
        JsonData tmpJsonKConfInfo = new JsonData();
        tmpJsonKConfInfo.SetJsonType( JsonType.Array );
        JsonData tmpJsonKConfInfoEle = new JsonData();
        tmpJsonKConfInfoEle[ "hotfixURLConf" ] = ( hotfixURLConf as JsonData ).ToJson();
        tmpJsonKConfInfo.Add( tmpJsonKConfInfoEle );
        tmpJsonKConfBase["info"] = tmpJsonKConfInfo;
        kconf["Base"] = tmpJsonKConfBase;
        return kconf;
    }

    /// <summary>
    /// Shows the loading panel, then downloads the configuration array. Element 0 holds [bookAll,
    /// book], element 1 the common hotfix URL, element 5 the zip hotfix URL, and element 6 the main
    /// version.
    /// </summary>
    public static void Hotfix(string hotfixUrl, Action onDone)
    {
        Singleton<EventMgr>.GetInst().EventTrigger<int>((int)EEvent.OpenLoading, 0);
        MonoSingleton<UIMgr>.GetInst().OpenDontDestroyPanel("LoadingPanel", true);
        Main.Download(hotfixUrl, (got, data) =>
        {
            if (got)
            {
                var hotfixURLConf = System.Text.Encoding.UTF8.GetString(data).ToJsonData();
                JsonData bookZipUrl = hotfixURLConf.JGetRef<JsonData>(0, null);
                string bookAll = bookZipUrl.JGetString(0),
                               book = bookZipUrl.JGetString(1);

                Debug.LogError("?!@?!@!?@!?@ - " + bookAll + " - " + book);

                string vHotfixModAllUrl = hotfixURLConf.JGetString(1);

                JsonData kconf = ActLikeKConf(hotfixURLConf);

                // The second download runs on the VCoroutineMgr instance.
                VUnityInstance<VCoroutineMgr>.Instance.StartCoroutine(Main.rDownload(vHotfixModAllUrl, (gotVHotfixAll, vhotfixAllData) =>
                {
                    if( gotVHotfixAll)
                    {
                        var str = System.Text.Encoding.UTF8.GetString(vhotfixAllData);
                        var vhotfixAll = str.ToJsonData();
                        JsonData vhotfix = null;

                        string zipHotfixUrl = hotfixURLConf.JGetString(5);

                        string mainVersion = hotfixURLConf.JGetString(6);

                        Debug.LogError("version - " + mainVersion + " - " + VUnityInstance<Main_H5_win>.Instance.version_);

                        // Uses the default hotfix when there is no zip URL, either version is
                        // empty, or the versions match; for example, "1.2" and "1.2" take this
                        // branch and no program install follows.
                        if (zipHotfixUrl == null || string.IsNullOrEmpty(mainVersion) ||
                            string.IsNullOrEmpty(VUnityInstance<Main_H5_win>.Instance.version_) ||
                            mainVersion == VUnityInstance<Main_H5_win>.Instance.version_)
                        {
                            vhotfix = new JsonData();
                            // The default hotfix is {"kpoint":"kall"}.
                            vhotfix["kpoint"] = "kall";
                            CGameManager.instance.m_CKnowledgeManager.LoadGeographyJson_8_1(kconf, vhotfixAll, vhotfix, bookAll, book,
                                () =>
                                {
                                    VLog.LogError("热更成功!!!1");
                                    // destroy this            
                                    DestroyImmediate(FindObjectOfType<Main>().gameObject);
                                    onDone();
                                }, false);
                        }
                        else
                        {
                            // Versions differ, so the zip hotfix JSON is downloaded and used
                            // instead of the default. After it loads, onDone runs and then
                            // InstallProgram starts.
                            VUnityInstance<VCoroutineMgr>.Instance.StartCoroutine(Main.rDownload(zipHotfixUrl, (gotZipHotfix, zipHotfixData) =>
                            {
                                if (gotZipHotfix)
                                {
                                    vhotfix = System.Text.Encoding.UTF8.GetString(zipHotfixData).ToJsonData();
                                    Debug.LogError(vhotfix.ToJson());
                                    CGameManager.instance.m_CKnowledgeManager.LoadGeographyJson_8_1(kconf, vhotfixAll, vhotfix, bookAll, book,
                                    () =>
                                    {
                                        VLog.LogError("热更成功!!!2");
                                        // destroy this                
                                        DestroyImmediate(FindObjectOfType<Main>().gameObject);
                                        onDone();
                                        InstallProgram();
                                    }, false);
                                }
                                else
                                    onDone();
                            }, null));
                        }
                    }
                    else
                    {
                        Debug.LogError("获取通用热更配置失败");
                        onDone();
                    }
                }, null));
            }
            else
                onDone();
        }, null);
    }

    public static bool NeedInstallProgram
    {
        get
        {
            
            return false;
        }
    }

    public static void InstallProgram()
    {
        Instance.StartCoroutine(rInstallProgram());
    }

    /// <summary>
    /// Checks every frame until the downloaded executable exists and never stops otherwise. It then
    /// copies the file to EXEPath_Open, starts it, and after two seconds calls QuitApp, which
    /// itself minimizes and waits two more seconds before quitting.
    /// </summary>
    static IEnumerator rInstallProgram()
    {
        while (true)
        {
            if (File.Exists(Instance.EXEPath))
            {
                LocalDBMgr.ForceCopyFile_Stream(LocalDBMgr.ReadBytes_Stream(Instance.EXEPath), Instance.EXEPath_Open);
                System.Diagnostics.Process.Start(Instance.EXEPath_Open, "");
                VUnityInstance<VCoroutineMgr>.Instance.StartCoroutine(Main.rWaitDo(2f,
                    () => Instance.QuitApp(null)
                ));
                break;
            }
            yield return null;
        }
    }
}
