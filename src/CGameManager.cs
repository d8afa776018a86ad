using LitJson;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using System;
using Stores;
using obterix;

public class CGameManager : MonoBehaviour {
	public static readonly float FreeDayDelta = 0.0001f;

	/// <summary>
	/// 游戏总入口
	/// </summary>
	/// 	
	public static CGameManager instance;
    public GameObject m_KnowledgeWidget;
    public CKnowledgeManager m_CKnowledgeManager;
	public bool isH5 = false;
	
	[Serializable]
	public class BuglyInfo {
		public bool toggle_;
		public string appid_android_;
		public string appid_ios_;
		public string AppID {
			get {
				return "-1";
			}
		}
	}
	public BuglyInfo buglyInfo_;
    
    private void Awake()
    {
		if(buglyInfo_.toggle_)
        {
			BuglyMain.Init(buglyInfo_.AppID);
        }
        if (instance == null)
        {
            instance = this;
        }
        Application.runInBackground = true;
        IsRegisterPanelPlayAnim = false;
        Singleton<EventMgr>.GetInst().AddEventListener<bool>(EventCode.APP_PREPARE_FINISH, StartPrepareFinish);
    }

    public bool IsRegisterPanelPlayAnim { get; set; }

    public string VERSION_NEW = "";

    void Start()
    {
        AddEventListener();
    }

    private void AddEventListener()
    {
        Singleton<EventMgr>.GetInst().AddEventListener<int>(EventCode.APP_GOTOLOGIN, APPGotoLogin);
        Singleton<EventMgr>.GetInst().AddEventListener(EventCode.ONLINE_START, StartOnline);
        Singleton<EventMgr>.GetInst().AddEventListener(EventCode.ONLINE_END, EndOnline);
        Singleton<EventMgr>.GetInst().AddEventListener<int>(EventCode.KNOWLEDGEPOINTWINDOW_OPEN, OpenKnowledgePointWindow);
        Singleton<EventMgr>.GetInst().AddEventListener(EventCode.KNOWLEDGEPOINTWINDOW_EXIT, ExitKnowledgePointWindow);
        Singleton<EventMgr>.GetInst().AddEventListener<int>(EventCode.LOADINGKNOWLEDGEPOINT, LoadingKnowledgePoint);
        Singleton<EventMgr>.GetInst().AddEventListener<int>(EventCode.INITKNOWLEDGEPOINTLOADING, InitKnowledgeLoadingValue);
        Singleton<EventMgr>.GetInst().AddEventListener(EventCode.LOADINGKNOWLEDGEPOINTVALUE, ChangeKnowledgeLoadingValue);
        Singleton<EventMgr>.GetInst().AddEventListener(EventCode.KNOWLEAGE_POINT_ERROR, LoadKnowleagePointError);
        Singleton<EventMgr>.GetInst().AddEventListener(EventCode.KNOWLEDGE_AB_LOAD_TIMEOUT, KnowledgeABLoadTimeout);
    }

    private void RemoveEventListener()
    {
        Singleton<EventMgr>.GetInst().RemoveEventListener<bool>(EventCode.APP_PREPARE_FINISH, StartPrepareFinish);
        Singleton<EventMgr>.GetInst().RemoveEventListener<int>(EventCode.APP_GOTOLOGIN, APPGotoLogin);
        Singleton<EventMgr>.GetInst().RemoveEventListener(EventCode.ONLINE_START, StartOnline);
        Singleton<EventMgr>.GetInst().RemoveEventListener(EventCode.ONLINE_END, EndOnline);
        Singleton<EventMgr>.GetInst().RemoveEventListener<int>(EventCode.KNOWLEDGEPOINTWINDOW_OPEN, OpenKnowledgePointWindow);
        Singleton<EventMgr>.GetInst().RemoveEventListener(EventCode.KNOWLEDGEPOINTWINDOW_EXIT, ExitKnowledgePointWindow);
        Singleton<EventMgr>.GetInst().RemoveEventListener<int>(EventCode.LOADINGKNOWLEDGEPOINT, LoadingKnowledgePoint);
        Singleton<EventMgr>.GetInst().RemoveEventListener<int>(EventCode.INITKNOWLEDGEPOINTLOADING, InitKnowledgeLoadingValue);
        Singleton<EventMgr>.GetInst().RemoveEventListener(EventCode.LOADINGKNOWLEDGEPOINTVALUE, ChangeKnowledgeLoadingValue);
        Singleton<EventMgr>.GetInst().RemoveEventListener(EventCode.KNOWLEAGE_POINT_ERROR, LoadKnowleagePointError);
        Singleton<EventMgr>.GetInst().RemoveEventListener(EventCode.KNOWLEDGE_AB_LOAD_TIMEOUT, KnowledgeABLoadTimeout);
    }

    private void StartPrepareFinish(bool isLogin)
    {
        CUserInfoManager.instance.m_LoginStatus = isLogin;
        if (isLogin)
        {
            Singleton<PostMgr>.GetInst().GetInitialize(ResolverInitialize);
        }
        else
        {
            MonoSingleton<UIMgr>.GetInst().PushPanel(PanelPlantformName.HomePanelStr);
        }
    }

    private void ResolverInitialize(JsonData json)
    {
        if (int.Parse(json.TryParse("code")) != 0)
        {
            Debug.LogError("ResolverInitialize Error!");
            Singleton<PostMgr>.GetInst().GetInitialize(ResolverInitialize);
            return;
        }
        JsonData data = json["data"];

        string gradeID = data.TryParse("GradeId");
        string gradeName = data.TryParse("GradeName");
        CUserInfoManager.instance.m_InitializeInfo = new InitializeInfo();

        if (string.IsNullOrEmpty(gradeID))
        {
            gradeID = "null";
        }

        CUserInfoManager.instance.m_InitializeInfo.m_GradeId = gradeID;
        CUserInfoManager.instance.m_InitializeInfo.m_GradeName = gradeName;
        CheckFreeDay();
    }

    private void CheckFreeDay()
    {
        if (CUserInfoManager.instance.m_UserInfo.m_FreeDay >= TotalFreeDay())
        {
            CUserInfoManager.instance.m_IsFristFreePanelTipContent = true;
            MonoSingleton<UIMgr>.GetInst().OpenTopOrMidUI("FreeDayTipPanel", UILAYER.TOP);
            MonoSingleton<UIMgr>.GetInst().PushPanel(PanelPlantformName.HomePanelStr);
        }
        else if (CUserInfoManager.instance.m_UserInfo.m_FreeDay <= 0)
        {
            Singleton<PostMgr>.GetInst().UpdateFreeState(ResolverUpdateFreeState);
        }
        else
        {
            MonoSingleton<UIMgr>.GetInst().PushPanel(PanelPlantformName.HomePanelStr);
        }
    }

    private void ResolverUpdateFreeState(JsonData json)
    {
        if (int.Parse(json.TryParse("code")) != 0)
        {
            Debug.LogError("ResolverUpdateFreeState Error!");
            return;
        }
        CUserInfoManager.instance.m_UserInfo.m_IsFree = false;
        CUserInfoManager.instance.m_IsFristFreePanelTipContent = false;

        MonoSingleton<UIMgr>.GetInst().OpenTopOrMidUI("FreeDayTipPanel", UILAYER.TOP);
        MonoSingleton<UIMgr>.GetInst().PushPanel(PanelPlantformName.HomePanelStr);
    }

    private float TotalFreeDay()
    {
        return Mathf.CeilToInt(CUserInfoManager.instance.m_UserInfo.m_FreeDay) - FreeDayDelta;
    }

    private void APPGotoLogin(int index)
    {
        CUserInfoManager.instance.m_CurrSubjectID = 0;
        MonoSingleton<UIMgr>.GetInst().ReleaseAllPanel();
        if (index == 0)
        {
            if(!instance.isH5)
            {
           		MonoSingleton<UIMgr>.GetInst().OpenTopOrMidUI("LoginPlane", UILAYER.MID);
            }
        }
        else
        {
            IsRegisterPanelPlayAnim = true;
            MonoSingleton<UIMgr>.GetInst().OpenTopOrMidUI(PanelPlantformName.RegisterPanelStr, UILAYER.MID);
            IsRegisterPanelPlayAnim = false;
        }
    }

    private void StartOnline()
    {
        Singleton<PostMgr>.GetInst().GetStartOnline(null);
    }

    private void EndOnline()
    {
        Singleton<PostMgr>.GetInst().GetEndOnline(null);
    }

    public bool isSuccessEnterKnowleage = false;

    //计时清除本地资源
    private float clearAssetsCheckTime;
    private void ClearTimeoutAssets()
    {
        clearAssetsCheckTime = -1f;
        CABManager.instance.ClearTimeoutLocalAb();
    }

    private int currentKid = -1;

    //打开知识点
    private void OpenKnowledgePointWindow(int kid)
    {
        VLog.LogError(kid);
        MonoSingleton<UIMgr>.GetInst().SetBgActive(false);
        if (currentKid != -1)
        {
            DebugHelper.LogWarning("OpenKnowledgePointWindow---->异常，已经打开");
            return;
        }
        currentKid = kid;
        Singleton<EventMgr>.GetInst().EventTrigger<int>(EventCode.LOADINGKNOWLEDGEPOINT, 0);
        MonoSingleton<UIMgr>.GetInst().OpenDontDestroyPanel("LoadingPanel", true);
        Singleton<PostMgr>.GetInst().GetJsonData(kid, ResolverJsonData);
    }

    private void ResolverJsonData(JsonData json)
    {
        if (json == null)
        {
            ExitKnowledgePointWindow();
            return;
        }

        int code = int.Parse(json["code"].ToString());
        if (code != 0)
        {
            if (code == -2)
            {
                Singleton<EventMgr>.GetInst().EventTrigger<float>(EventCode.LOADINGKNOWLEDGEPOINTPROGRESS, 1);
            }
            else if (code == -3)
            {
                Singleton<EventMgr>.GetInst().EventTrigger<float>(EventCode.LOADINGKNOWLEDGEPOINTPROGRESS, 1);
            }
            else
            {
                string message = json.TryParse("message");
                DebugHelper.Log("ResolverSchoolList Error!" + message + " " + code);
                MonoSingleton<CommonTips>.GetInst().ShowTips(message, true);
                Singleton<EventMgr>.GetInst().EventTrigger(EventCode.KNOWLEAGE_POINT_ERROR);
                Singleton<EventMgr>.GetInst().EventTrigger<float>(EventCode.LOADINGKNOWLEDGEPOINTPROGRESS, 1);
                currentKid = -1;
            }
            return;
        }

        if (clearAssetsCheckTime > -1)
        {
            clearAssetsCheckTime = -2;
        }

        CKnowledgeManager.instance.ckCameraActionType = 0;
        m_CKnowledgeManager.ClearKnowledgeTarget();

		JsonData u3dJson = JsonMapper.ToObject (json["data"]["U3DJson"].ObjToString ());
		bool toggleLoadingPanel = true;
		bool toggleH5 = true;
		string kcode = json["data"]["ComplexLevel"].ObjToString();
		UnityEngine.Debug.LogError("nKCode---" + kcode);
		if(string.IsNullOrEmpty(kcode))
		{
			Singleton<EventMgr>.GetInst().EventTrigger(EventCode.KNOWLEAGE_POINT_ERROR);
			return;
		}
		CUserInfoManager.instance.m_nCurrKnowledgeType = kcode;

		bool isScreenPortrait = true;

        string subjectName = json["data"]["SubjectName"].ObjToString();
        CScenesManager.instance.LoadScene(subjectName);
		m_CurrKCode = kcode;

        switch (kcode)
		{
			case "0":
				m_CKnowledgeManager.gameObject.SetActive (true);
				m_CKnowledgeManager.InitKnowledgeManager (u3dJson);
				break;
			case "5":
				m_CKnowledgeManager.gameObject.SetActive (true);
				m_CKnowledgeManager.LoadChemistryJson (u3dJson);
				break;
			case "2":
				{
					CUserInfoManager.instance.m_BroadcastSportName = json["data"].TryParse ("WebGltfUrl");
					MonoSingleton<UIMgr>.GetInst().OpenTopOrMidUI ("CKnowledgePointWindowSports", UILAYER.MID);
					m_CKnowledgeManager.gameObject.SetActive (true);
					m_CKnowledgeManager.InitKnowledgeManagerForSports (u3dJson);
				}
				break;
			case "3":
				{
					MonoSingleton<UIMgr>.GetInst ().OpenTopOrMidUI ("CKnowledgePointWindowPhysics", UILAYER.MID);
					m_CKnowledgeManager.gameObject.SetActive (true);
					m_CKnowledgeManager.InitKnowledgeManagerForPhysics (u3dJson);
				}
				break;
			case "978708402013":
				m_CKnowledgeManager.gameObject.SetActive (true);
				m_CKnowledgeManager.LoadChemistryJson (u3dJson);
				break;
			case "978709403013":
				m_CKnowledgeManager.gameObject.SetActive (true);
				m_CKnowledgeManager.LoadChemistryJson (u3dJson);
				break;
			case "6":
				{
					MonoSingleton<UIMgr> .GetInst ().OpenTopOrMidUI ("CKnowledgePointWindowScience", UILAYER.MID);
					m_CKnowledgeManager.gameObject.SetActive (true);
					m_CKnowledgeManager.LoadScienceJson (u3dJson);
				}
				break;

			case"7"://体育中学年级
				{
					MonoSingleton<UIMgr>.GetInst().PopAllPanel_interface();
					isScreenPortrait = false;
					toggleLoadingPanel = false;
					m_CKnowledgeManager.gameObject.SetActive(true);
					m_CKnowledgeManager.LoadMidSportJson(u3dJson);
				}
				break;

		//地理八年级上
			case"geo_8_1":
				{
					toggleLoadingPanel = false;
					MonoSingleton<UIMgr>.GetInst().PopAllPanel_interface();

					JsonData kconf = u3dJson;
					

					string vhotfixAllURL = null;     // 通用热更
					string bookAll = "";              // 通用书卷			
					string book = "";                 // 知识点书卷
					string kpointHotfixUrlRoot = ""; // 知识点热更链接根地址
					{
						string hotfixURLConf = kconf.JGetRef<JsonData>("Base", null).JGetRef<JsonData>("info", null).JGetRef<JsonData>(0, null).JGetString("hotfixURLConf");	
						if (!string.IsNullOrEmpty(hotfixURLConf)) {
							JsonData json_hotfixURLConf = hotfixURLConf.ToJsonData();

							JsonData json_hotfixBooksConf = json_hotfixURLConf.JGetRef<JsonData>(0, null);
							bookAll = json_hotfixBooksConf.JGetString(0);
							book = json_hotfixBooksConf.JGetString(1);

							vhotfixAllURL = json_hotfixURLConf.JGetString(1);
							kpointHotfixUrlRoot = json_hotfixURLConf.JGetString(5);
						}
						
						if (vhotfixAllURL == null) {
							vhotfixAllURL = CalHotfixAllURL_FromLuaRootURL(kconf.JGetRef<JsonData>("Base", null).JGetRef<JsonData>("info", null).JGetRef<JsonData>(0, null).JGetString("luaRootURL"));
						}
					}
					
					// 读取通用热更
					VUnityInstance<VCoroutineMgr>.Instance.StartCoroutine (Main.rDownload (vhotfixAllURL, (bool gotVHotfixAll, byte[] vhotfixAllData) => {
						if (gotVHotfixAll) {
							string vhotfixAllStr = System.Text.Encoding.UTF8.GetString(vhotfixAllData);
							JsonData vhotfixAll = vhotfixAllStr.ToJsonData();

							JsonData vhotfix = null;
							
							JsonData kpoint_conf = kconf.JGetRef<JsonData>("Base", null).JGetRef<JsonData>("info", null).JGetRef<JsonData>(0, null);
							string kpoint = kpoint_conf.JGetString("kpoint");

							System.Action invokeLoadBook = () => {
								m_CKnowledgeManager.gameObject.SetActive (true);
								
								m_CKnowledgeManager.LoadGeographyJson_8_1(kconf, vhotfixAll, vhotfix, bookAll, book, () => {
									ToggleAllNormalCameras(false);
								}, true);
							};

							if (string.IsNullOrEmpty(kpoint)) {
								// 知识点没有热更链接
								vhotfix = kpoint_conf.JGetString("vhotfixConf").ToJsonData();
								invokeLoadBook();								
							}else {
								// 知识点有热更链接
								string kPointHotfixFileURL = string.Format("{0}/{1}/vhotfix_{2}.json", kpointHotfixUrlRoot, CGameManager.AppPlatform.ToPlatformStr(), kpoint);
								VUnityInstance<VCoroutineMgr>.Instance.StartCoroutine(Main.rDownload(kPointHotfixFileURL, (bool gotKHotfix, byte[] kpointHotfixData) => {
									if (gotKHotfix) {
										vhotfix = System.Text.Encoding.UTF8.GetString(kpointHotfixData).ToJsonData();
										invokeLoadBook();										
									}else {
										Debug.LogError("知识点热更配置获取失败");
									}
								}, null));								
							}
						}else {
							// 没有获取到通用热更配置
							Debug.LogError("获取通用热更配置失败");
						}
					}, null));
				}
				break;
			case "8":
				{
					m_CKnowledgeManager.gameObject.SetActive(true);
					MonoSingleton<UIMgr>.GetInst().PopAllPanel_interface();
					JsonData kScienceJson = u3dJson;

					string vhotfixAllURL = null;     // 通用热更
					string bookAll_sience = "";              // 通用书卷			
					string book_sience = "";                 // 知识点书卷
					string kpointHotfixUrlRoot_sience = ""; // 知识点热更链接根地址
					{
						string hotfixURLConf = kScienceJson.JGetRef<JsonData>("Base", null).JGetRef<JsonData>("info", null).JGetRef<JsonData>(0, null).JGetString("hotfixURLConf");	
						if (!string.IsNullOrEmpty(hotfixURLConf)) {
							JsonData json_hotfixURLConf = hotfixURLConf.ToJsonData();

							JsonData json_hotfixBooksConf = json_hotfixURLConf.JGetRef<JsonData>(0, null);
							bookAll_sience = json_hotfixBooksConf.JGetString(0);
							book_sience = json_hotfixBooksConf.JGetString(1);

							vhotfixAllURL = json_hotfixURLConf.JGetString(1);
							kpointHotfixUrlRoot_sience = json_hotfixURLConf.JGetString(5);
						}
						
						if (vhotfixAllURL == null) {
							vhotfixAllURL = CalHotfixAllURL_FromLuaRootURL(kScienceJson.JGetRef<JsonData>("Base", null).JGetRef<JsonData>("info", null).JGetRef<JsonData>(0, null).JGetString("luaRootURL"));
						}
					}

						// 读取通用热更
						VUnityInstance<VCoroutineMgr>.Instance.StartCoroutine (Main.rDownload (vhotfixAllURL, (bool gotVHotfixAll, byte[] vhotfixAllData) => {
							if (gotVHotfixAll) {
								string vhotfixAllStr = System.Text.Encoding.UTF8.GetString(vhotfixAllData);
								JsonData vhotfixAll = vhotfixAllStr.ToJsonData();

								JsonData vhotfix = kScienceJson.JGetRef<JsonData>("Base", null).JGetRef<JsonData>("info", null).JGetRef<JsonData>(0, null).JGetString("vhotfixConf").ToJsonData();

								System.Action invokeLoadBook = () => {
									m_CKnowledgeManager.gameObject.SetActive (true);
									m_CKnowledgeManager.LoadSpecialScienceJson(kScienceJson,vhotfixAll, vhotfix, bookAll_sience, book_sience);
								};

								JsonData kpoint_conf = kScienceJson.JGetRef<JsonData>("Base", null).JGetRef<JsonData>("info", null).JGetRef<JsonData>(0, null);
								string kpoint = kpoint_conf.JGetString("kpoint");

								if (string.IsNullOrEmpty(kpoint)) {
									// 知识点没有热更链接
									vhotfix = kpoint_conf.JGetString("vhotfixConf").ToJsonData();
									invokeLoadBook();								
								}else {
									// 知识点有热更链接
									string kPointHotfixFileURL = string.Format("{0}/{1}/vhotfix_{2}.json", kpointHotfixUrlRoot_sience, CGameManager.AppPlatform.ToPlatformStr(), kpoint);
									VUnityInstance<VCoroutineMgr>.Instance.StartCoroutine(Main.rDownload(kPointHotfixFileURL, (bool gotKHotfix, byte[] kpointHotfixData) => {
										if (gotKHotfix) {
											vhotfix = System.Text.Encoding.UTF8.GetString(kpointHotfixData).ToJsonData();
											invokeLoadBook();										
										}else {
											Debug.LogError("知识点热更配置获取失败");
										}
									}, null));								
								}
							}else {
								// 没有获取到通用热更配置
								Debug.LogError("获取通用热更配置失败");
							}
						}, null));
				}
				break;
			case "9":
				break;
		}

		Screen.orientation = (isScreenPortrait) ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait;
		isScreenOrientation = true;
        if (toggleLoadingPanel)
        {
            MonoSingleton<UIMgr>.GetInst().PushPanel("KnowleageWindow", false);
        }
		if(!toggleH5)
		{
			ToggleAllNormalCameras(false);
		}
        Singleton<EventMgr>.GetInst().EventTrigger(EventCode.KNOWLEDGEPOINTWINDOW_READY);
	}

	public static string VERSION_NUMBER = "1.0.5";

	public static string CalHotfixAllURL_FromABRootURL(string abRootURL) {
		string luaRootURL = abRootURL;
		luaRootURL = luaRootURL.Substring (0, luaRootURL.Length - "/AssetBundles".Length);

		
		var platform = RuntimePlatform.IPhonePlayer;
		#if UNITY_ANDROID
		platform = RuntimePlatform.Android;
		#endif

		Debug.LogError ("Application.platform - " + platform);
		luaRootURL = string.Format ("{0}/{1}/{2}/{3}", luaRootURL, "Hotfix", platform.ToPlatformStr(), "vhotfix_all.json");
		return luaRootURL;
	}

	public static RuntimePlatform AppPlatform {
		get {
			var platform = RuntimePlatform.IPhonePlayer;
			#if UNITY_ANDROID
			platform = RuntimePlatform.Android;
			#elif UNITY_STANDALONE_WIN
			platform = RuntimePlatform.WindowsPlayer;
			#endif
			return platform;
		}
	}

	public static string CalHotfixAllURL_FromLuaRootURL(string luaRootURL) {
		luaRootURL = luaRootURL.Substring (0, luaRootURL.Length - "/LuaScripts".Length);

		var platform = RuntimePlatform.IPhonePlayer;
		#if UNITY_ANDROID
		platform = RuntimePlatform.Android;
		#endif

		Debug.LogError ("Application.platform - " + platform);
		luaRootURL = string.Format ("{0}/{1}/{2}/{3}", luaRootURL, "Hotfix", platform.ToPlatformStr(), "vhotfix_all.json");
		return luaRootURL;
	}

	public void ToggleAllNormalCameras(bool toggle) {
		if (normalCameras_ != null) {
			foreach (var camera in normalCameras_) {
				camera.gameObject.SetActive (toggle);
			}
		}
	}

    private void ClearLuaKnowledge()
    {
        GameObject MainGameObject = GameObject.Find("Main");
        GameObject LineGameObjecet = GameObject.Find("Line");
        if (MainGameObject != null) UnityEngine.Object.Destroy(MainGameObject);
        if (LineGameObjecet != null) UnityEngine.Object.Destroy(LineGameObjecet);
    }

    //退出知识点
    private void ExitKnowledgePointWindow()
    {
        isSuccessEnterKnowleage = false;
        currentKid = -1;
        ClearLuaKnowledge();
        m_CKnowledgeManager.ClearKnowledgeTarget();
        Resources.UnloadUnusedAssets();
        CKnowledgeABManager.instance.UnloadAllAssetBundle(true);
        m_CKnowledgeManager.gameObject.SetActive(false);

        if(clearAssetsCheckTime == -2)
        {
            clearAssetsCheckTime = 0;
        }

        DisposeUI();
        CKnowledgeQAMgr.instance.OnExitKnoledge();
    }

    private void DisposeUI()
    {
        MonoSingleton<UIMgr>.GetInst().CloseTopOrMidUI("SportLabelContent", UILAYER.MID);
        MonoSingleton<UIMgr>.GetInst().CloseTopOrMidUI("FirstPointTip", UILAYER.MID);
        MonoSingleton<UIMgr>.GetInst().CloseTopOrMidUI("CKnowledgePointWindowSports", UILAYER.MID);
        MonoSingleton<UIMgr>.GetInst().CloseTopOrMidUI("CKnowledgePointWindowPhysics", UILAYER.MID);
        MonoSingleton<UIMgr>.GetInst().CloseTopOrMidUI("CKnowledgePointWindowScience", UILAYER.MID);

        MonoSingleton<UIMgr>.GetInst().SetBgActive(true);
    }

    //初始化资源数量
    private void InitKnowledgeLoadingValue(int count)
    {
        CKnowledgeABManager.instance.SetABTotalCount(count);
    }

    //改变知识点资源加载数量
    private void ChangeKnowledgeLoadingValue()
    {
        CKnowledgeABManager.instance.UpdateABOnLoaded();
    }

    /// <summary>
    /// 加载知识点进度条
    /// </summary>
    /// <param name="progress"></param>
    private void LoadingKnowledgePoint(int progress)
    {
        if (progress <= 0)
        {
            m_KnowledgeWidget.gameObject.SetActive(false);

            CKnowledgeABManager.instance.OnEnterStart();
        }
        else if (progress >= 1)
        {
            CKnowledgeManager.instance.ChangeDefaultEvent();
            m_KnowledgeWidget.gameObject.SetActive(true);
            CKnowledgeQAMgr.instance.OnEnterKnoledge();
            CKnowledgeABManager.instance.OnEnterComplete();
            isSuccessEnterKnowleage = true;
            Singleton<PostMgr>.GetInst().StartReadBook(CUserInfoManager.instance.m_CurrKID, null);
        }
    }

    private void KnowledgeABLoadTimeout()
    {
        Singleton<EventMgr>.GetInst().EventTrigger(EventCode.KNOWLEDGEPOINTWINDOW_EXIT);
        Singleton<EventMgr>.GetInst().EventTrigger(EventCode.CKNOWLEDGEPOINTWINDOW_EXIT);
        MonoSingleton<UIMgr>.GetInst().ReleaseAllPanel();
        MonoSingleton<CommonTips>.GetInst().ShowTips("知识点加载失败", true);
        Utils.Quit();
    }

    private void InitPhysicsNoCommonUI()
    {
        if (GameObject.Find("CKnowledgePointWindowPhysics") != null)
        {
            GameObject go = GameObject.Find("CKnowledgePointWindowPhysics");
            go.GetComponent<CKnowledgePointWindowPhysics>().enabled = false;
            if (go.transform.Find("NavWidget/BottomRight/SmallUI3") != null)
            {
                go.transform.Find("NavWidget/BottomRight/SmallUI3").gameObject.SetActive(false);
            }
            if (go.transform.Find("NavWidget/Bottom") != null)
            {
                go.transform.Find("NavWidget/Bottom").gameObject.SetActive(false);
            }
        }
    }

    private void InitPhysicsCommonUI()
    {
        if (GameObject.Find("CKnowledgePointWindowPhysics") != null)
        {
            GameObject go = GameObject.Find("CKnowledgePointWindowPhysics");
            go.GetComponent<CKnowledgePointWindowPhysics>().enabled = true;
            if (go.transform.Find("NavWidget/BottomRight/SmallUI3") != null)
            {
                go.transform.Find("NavWidget/BottomRight/SmallUI3").gameObject.SetActive(true);
            }
            if (go.transform.Find("NavWidget/Bottom") != null)
            {
                go.transform.Find("NavWidget/Bottom").gameObject.SetActive(true);
            }
        }
    }

    private float getNetTime;
    void Update() {
        float deltaTime = Time.deltaTime;
        if(getNetTime > -1)
        {
            getNetTime += deltaTime;
            if(getNetTime > 10)
            {
                if (!Singleton<NetWorkStatus>.GetInst().GetNetStatus())
                {
                    MonoSingleton<CommonTips>.GetInst().ShowTips("网络错误", true);
                }
                getNetTime = 0;
            }
        }

        if(clearAssetsCheckTime > -1)
        {
            clearAssetsCheckTime += deltaTime;
            if(clearAssetsCheckTime > 30)
            {
                ClearTimeoutAssets();
            }
        }

        CKnowledgeABManager.instance.OnUpdate(deltaTime);

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Utils.Quit();
        }
    }

    private void LoadKnowleagePointError()
    {
        Singleton<EventMgr>.GetInst().EventTrigger(EventCode.CKNOWLEDGEPOINTWINDOW_EXIT);
        CKnowledgeABManager.instance.OnEnterFail();
        MonoSingleton<UIMgr>.GetInst().SetBgActive(true);
        Utils.Quit();
    }

    private void OnApplicationQuit()
    {
        
    }

    private void OnDestroy()
    {
        RemoveEventListener();
    }

    public void OnApplicationPause (bool pause)
    {
	}

	public string m_CurrKCode = "-1";
	public bool isScreenOrientation = true;

	// 初始化好的世界中的摄像机列表
	public List<Camera> normalCameras_;
}


public class EventInfo<T1, T2, T3> : IEventInfo
{
    public System.Action<T1, T2, T3> actions;
    public EventInfo(System.Action<T1, T2, T3> action)
    {
        actions += action;
    }
}


public class EventInfo<T1, T2> : IEventInfo
{
    public System.Action<T1, T2> actions;
    public EventInfo(System.Action<T1, T2> action)
    {
        actions += action;
    }
}

public class EventInfo<T> : IEventInfo
{
    public System.Action<T> actions;
    public EventInfo(System.Action<T> action)
    {
        actions += action;
    }
}

public class EventInfo : IEventInfo
{
    public System.Action actions;
    public EventInfo(System.Action action)
    {
        actions += action;
    }
}
