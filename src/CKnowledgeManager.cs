/*
 * Builds a lesson scene from a JSON configuration and then shows or hides its parts as lesson
 * events fire. Each Load entry point clears the id-to-GameObject registry and the open and close
 * event maps, then passes sections of the "Base" object to resolvers. Each resolver asks the UI,
 * model, audio or camera manager to create objects and records each one under its configured id.
 * At run time, events raised through CKEventManager reach ChangeEvent, which looks up the ids
 * listed for that event and toggles each registered object. The subject paths (chemistry,
 * geography, science, physics, sports, mid-exam sports) call these resolvers in different orders
 * and hand extra sections to their own managers, passing SaveGameObject or SavePhysicsGameObject
 * so those objects land in the same registry. Model creation finishes in callbacks, so steps that
 * need loaded models are chained through them, and two entry points also run a hot-update download
 * that reports its progress.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using LitJson;

/// <summary>
/// Each load path that clears the registry and event maps replaces what an earlier load registered
/// rather than adding to it, so only one lesson's objects are reachable by id at a time.
/// </summary>
public class CKnowledgeManager:MonoBehaviour
{	
	/// <summary>
	/// Set by the first instance whose Start runs; any later instance destroys its own GameObject.
	/// Other classes reach this manager through this field, so it stays null until that first Start
	/// has run.
	/// </summary>
	public static CKnowledgeManager instance;

	//Dictionary <eventID的类型(挂断,接听)，要打开的表现形式的Id>
	public Dictionary<int,List<int>> OpenTargets = new Dictionary<int, List<int>>();

	//Dictionary <eventID的类型(挂断,接听)，要关闭的表现形式的Id>
	public Dictionary<int,List<int>> CloseTargets = new Dictionary<int, List<int>>();

	//Dictionary <ID,表现形式的Go>
	private Dictionary<int, GameObject> m_KnowledgeTargrts = new Dictionary<int, GameObject>();

	//CKnowledgeModelManager
	//press model with the name of dictionary :press id
	public Dictionary<string,int> m_KnowledgeModelClick = new Dictionary<string, int>();
	
	/// <summary>
	/// UI factory used by the text, image, video, button, guide, panel and container resolvers; its
	/// m_UIParent and m_UITargets list also hold the sports labels, which the sports state methods
	/// hide in bulk.
	/// </summary>
	public CKUIManager m_KUIManager;
	
	/// <summary>
	/// Model creator whose create calls report the finished GameObject through a callback; a
	/// model's id enters the registry only when that callback fires, not when the create call
	/// returns.
	/// </summary>
	public CKnowledgeModelManager m_KnowledgeModelManager;
	/// <summary>
	/// Audio source creator; ClearKnowledgeTarget clears it, and ChangeAudioType pushes the user's
	/// voice switch into it.
	/// </summary>
	public CKAudioManager m_CKAudioManager;
	/// <summary>
	/// Camera creator for the general, mid-exam and sports paths; the general resolver passes false
	/// as the last InitCKCamera argument, the mid-exam resolver passes true.
	/// </summary>
	public CKCameraManager m_CKCameraManager;
	public int ckCameraActionType;
	public CanvasScaler m_CKUICanvasScaler;
	/// <summary>
	/// Sports text lookup from text id to one string, filled by ResolverTextForSports and read by
	/// ResolverModelForSports to attach text to whole and split animations.
	/// </summary>
	private Dictionary<int, string> textDic = new Dictionary<int, string>();
	/// <summary>
	/// Sports camera settings by camera id, filled by ResolverCameraForSports; HandleCamera creates
	/// cameras from it, and the sports state methods use it to find which cameras to hide or reset.
	/// </summary>
	private Dictionary<int, CKCameraInfo> cameraDic = new Dictionary<int, CKCameraInfo>();
	/// <summary>
	/// Sports label settings by label id, rebuilt by ResolverLabelForSports; a repeated label id
	/// makes Dictionary.Add throw.
	/// </summary>
	private Dictionary<int, CKModelLabelInfo> labelDic = new Dictionary<int, CKModelLabelInfo>();
	/// <summary>
	/// Sports audio settings by audio id, rebuilt by ResolverAudioForSports; GetIsAutoPlay and the
	/// two SetAudioForSports methods use it to know which audio objects belong to the sports
	/// lesson.
	/// </summary>
	private Dictionary<int, CKAudioInfo> audioDic = new Dictionary<int, CKAudioInfo>();

	/// <summary>
	/// Sports window found by GameObject name, either in LoadJsonForSports or on first need in
	/// ResolverModelForSports; the sports methods call it without null checks, so those paths need
	/// that object present and active.
	/// </summary>
	private CKnowledgePointWindowSports cknowledgePointWindowSports;
	private LitJson.JsonData cameraJson;
	/// <summary>
	/// Offset from a rig object named "Bip001" to its parent, written only by InitCameraPos when
	/// that fallback name is the one found; the value is kept across calls and lessons.
	/// </summary>
	public Vector3 followBia_ = Vector3.zero;

	/// <summary>
	/// Reset to 0 at the start of each sports model resolve.
	/// </summary>
	public int modeSportsIndex ;
	/// <summary>
	/// Set to the number of sports model entries on each resolve.
	/// </summary>
	public int maxSportsIndex ;
	/// <summary>
	/// Set by each sports model creation callback: 0 when the model has a whole-animation name, 1
	/// when it has only split clips; HandleCamera passes the latest value to the sports window.
	/// </summary>
	private int isSpecial;
	/// <summary>
	/// Section ids matched by IsSkipSection with a linear scan.
	/// </summary>
	private int[] arrSkipSections = new int[]{ 1421,1289,1418};//10,11 班关卡卡住
	/// <summary>
	/// Lesson ids matched by IsSkipLesson with a linear scan.
	/// </summary>
	private int[] arrSkipLessons = new int[]{ 1395, 1399,1400,1401,1402,1406,45,47,17,27,68,1198,1776 , };
	/// <summary>
	/// Sports audio id chosen from the sports window: its whole-animation audio id, or its
	/// split-animation audio id when the first is -1; passed to each sports audio source.
	/// </summary>
	private int audioId;

	/// <summary>
	/// One end-of-frame yield instruction shared by every run of WaitForCreatInitForPhysics, so
	/// repeated runs allocate no new one.
	/// </summary>
	private WaitForEndOfFrame wofPhysics = new WaitForEndOfFrame();

	/// <summary>
	/// Keeps one manager per scene and subscribes it to lesson events and the audio type event.
	/// </summary>
	private void Start () 
	{
		if(instance == null)
		{
			instance = this;
		}
		else
		{
			// Destroy takes effect at the end of the frame, so a duplicate still runs AddKEvent
			// below; its OnDestroy then removes both subscriptions again.
			GameObject.Destroy(gameObject);
		}
		AddKEvent();
	}

	/// <summary>
	/// 知识管理初始化
	/// </summary>
	public void InitKnowledgeManager(JsonData data)
	{
		// The managers drop the previous lesson's objects first, because LoadJson only empties the
		// dictionaries and would leave the old objects in the scene.
		ClearKnowledgeTarget ();
		LoadJson (data);
	}

	//清空知识点
	public void ClearKnowledgeTarget()
	{
		m_KUIManager.ClearUI ();
		m_KnowledgeModelManager.ClearModel ();
		m_CKAudioManager.ClearAudio ();
		m_CKCameraManager.ClearCamera ();
		// The type string "3" path also holds data in PhysicsKnowledgeManager, which exists only
		// after a physics lesson has been loaded, hence the null check.
		if ( CUserInfoManager.instance.m_nCurrKnowledgeType == "3"  // 物理
			&&  null != PhysicsKnowledgeManager.instance ){
			PhysicsKnowledgeManager.instance.ClearAllData();
		}
	}



	//增加K点事件  
	private void AddKEvent()
	{
		// Every event raised through CKEventManager now reaches ChangeEvent; the audio type event
		// reaches ChangeAudioType.
		CKEventManager.instance.AddKEvent(ChangeEvent);
		Singleton<EventMgr>.GetInst().AddEventListener(GameEvent.K_CHANGE_AUDIOTYPE, ChangeAudioType);
	}
	
	private void OnDestroy()
	{
		// Mirrors AddKEvent so a destroyed manager is no longer called for events.
		CKEventManager.instance.RemoveKEvent(ChangeEvent);
		Singleton<EventMgr>.GetInst().RemoveEventListener(GameEvent.K_CHANGE_AUDIOTYPE, ChangeAudioType);
	}

	/// <summary>
	/// Runs the close list before the open list, so an id named in both for one event ends up
	/// shown. Example: event 5 closes [10, 11] and opens [11], leaving 10 hidden and 11 shown. Ids
	/// without a registered object are skipped.
	/// </summary>
	public void ChangeEvent(int id)
	{
		//关闭
		if(CloseTargets.ContainsKey(id))
		{
			ChangeGameObjectType(CloseTargets[id],false);
		}
		//打开
		if(OpenTargets.ContainsKey(id))
		{
			ChangeGameObjectType(OpenTargets[id],true );
		}
	}

	/// <summary>
	/// Returns null for an id that no resolver or save callback has registered yet, which includes
	/// models whose creation callback has not fired.
	/// </summary>
	public GameObject GetKnowledgeTargrt(int id)
	{
		if(m_KnowledgeTargrts.ContainsKey(id))
		{
			return m_KnowledgeTargrts[id];
		}
		else
		{
			return null;
		}
	}

	//关闭所有游戏物体对象
	public void ResetAllKnowledgeTargrts()
	{
		// Hides every registered object through the same rules as event toggling; -1 is passed
		// only so a null entry logs a recognisable id.
		if (m_KnowledgeTargrts != null && m_KnowledgeTargrts.Count > 0) {
			foreach ( GameObject go in m_KnowledgeTargrts.Values ) {
				ChangeKnowledgeTargrtActiveState(go, false, -1);
			}
		}
	}
	//更改GameObject状态
	private void ChangeKnowledgeTargrtActiveState(GameObject go , bool active , int id)
	{
		// A null entry, or one whose GameObject has been destroyed (Unity's == treats it as null),
		// is logged with its id and left alone.
		if (go == null) {
			DebugHelper.LogError ("targetGo is null!!!  id is : " + id);
			return;
		}

		// Question panels are toggled only by activating or deactivating them, and none of the
		// later rules apply to them.
		CKnowledgeQAPanelBase pan = go.GetComponent<CKnowledgeQAPanelBase> ();
		if (null != pan) {
			go.SetActive(active);
			return;
		}
		// Other objects are hidden by scaling to zero and shown at scale one, so they stay active
		// while hidden; objects with CKModelMeshLight keep their scale. The later checks are
		// independent, so one object can be scaled, deactivated and sent OcResponse in the same
		// call.
		if(go.GetComponent<CKModelMeshLight>() == null )
			go.transform.localScale = active ? Vector3.one : Vector3.zero;
		// Buttons and toggles are also deactivated, so a hidden one cannot take clicks.
		if(go.GetComponent<Button>() != null)
		{
			go.SetActive(active);
		}
		if(go.GetComponent<Toggle>() != null)
		{
			go.SetActive(active);
		}
		// Components implementing IOcInterface get the new state so they can show or hide
		// themselves in their own way, for example a camera or a label.
		if (go.GetComponent<IOcInterface>() != null)
		{
			go.GetComponent<IOcInterface>().OcResponse(active);
		}
	}




	//打开/关闭指定ID的知识点集合对象
	private void ChangeGameObjectType(List<int> targets , bool active)
	{
		// Ids missing from the registry are skipped without a log; only registered entries that
		// are null get logged.
		int count = targets.Count;
		for(int i = 0;i<count;i++)
		{
			int targetId = targets[i];
			if(m_KnowledgeTargrts.ContainsKey(targetId))
			{
				ChangeKnowledgeTargrtActiveState(m_KnowledgeTargrts[targetId],active, targetId);
			}
		}
	}

	private void ChangeAudioType()
	{
		// Reads the user's current voice switch each time the event fires and hands it to the
		// audio manager.
		bool succ = CUserInfoManager.instance.IsOpenVoice;
		this.m_CKAudioManager.ChangeAduioType (succ);
	}

	/// <summary>
	/// Passes the rate and flag straight to the audio manager.
	/// </summary>
	public void ChangeAudioTime(float timeRate, bool isActived = false)
	{
		m_CKAudioManager.ChangeAudioTime (timeRate, isActived);
	}

	/// <summary>
	/// 数据解析
	/// </summary>
	/// <param name="json">Json.</param>
	public void LoadJson(JsonData json)
	{
		// Only the dictionaries are emptied here; callers that also need old objects removed go
		// through InitKnowledgeManager, which clears the managers first.
		OpenTargets.Clear ();
		CloseTargets.Clear ();
		m_KnowledgeTargrts.Clear ();

		JsonData ckbase = json["Base"];

		//這是相機控制的路徑
		//相機資訊
		ResolverCamera (ckbase ["camerainfo"]);

		// Question and answer panels are created only when "panel_list" is present; the other
		// sections are read unconditionally, so the configuration must carry each of them, even if
		// empty.
		ResolverPanelsListInfo (ckbase);

		//圖片資訊
		ResolverImage (ckbase ["imageinfo"]);
		//影片資訊
		ResolverVideo (ckbase ["videoinfo"]);
		//文字資訊
		ResolverText (ckbase ["textinfo"]);
		//按钮資訊
		ResolverButton (ckbase ["buttoninfo"]);

		//音效資訊
		ResolverAudio (ckbase ["audioinfo"]);
		//模型交互信息
		ResolverClickInfo (ckbase ["clickinfo"]);
		//開啟事件資料
		ResolverOpenState (ckbase ["openeventstate"]);
		//關閉事件資料
		ResolverCloseState (ckbase ["closeeventstate"]);

		//模型新的内容
		ResolverModel (ckbase ["modelinfo"]);

	}

	// 化学的k点专用
	public void LoadChemistryJson(JsonData json)
	{
		// Same order of sections as LoadJson except that panels come first, and
		// ClearKnowledgeTarget is not called here, so the caller decides whether old objects are
		// removed.
		OpenTargets.Clear ();
		CloseTargets.Clear ();
		m_KnowledgeTargrts.Clear ();
		
		JsonData ckbase = json["Base"];

		//這是相機控制的路徑
		//相機資訊
		ResolverPanelsListInfo (ckbase);
		ResolverCamera (ckbase ["camerainfo"]);
		//文字資訊
		ResolverText (ckbase ["textinfo"]);
		//圖片資訊
		ResolverImage (ckbase ["imageinfo"]);
		//按钮資訊
		ResolverButton (ckbase ["buttoninfo"]);
		//音效資訊
		ResolverAudio (ckbase ["audioinfo"]);
		//模型交互信息
		ResolverClickInfo (ckbase ["clickinfo"]);
		//影片資訊
		ResolverVideo (ckbase ["videoinfo"]);
		//開啟事件資料
		ResolverOpenState (ckbase ["openeventstate"]);
		//關閉事件資料
		ResolverCloseState (ckbase ["closeeventstate"]);

		// 化学k点，由于已经存在没有模型变换
		ChemistryKnowledgeManager.instance.LoadChemistryKnowledgeJson(ckbase,SaveGameObject,()=>
		{
			//模型資訊
			ResolverModel(ckbase["modelinfo"]);
		} );
		// Every chemistry load switches the user's voice setting on, whatever it was before.
		CUserInfoManager.instance.IsOpenVoice = true;


	}

	//地理
	public void LoadGeographyJson(JsonData json)
	{
		// Geography lessons reuse the shared resolvers and then hand the base object to
		// GeographyKnowledgeManager.
		OpenTargets.Clear ();
		CloseTargets.Clear ();
		m_KnowledgeTargrts.Clear ();
		


		JsonData ckbase = json["Base"];
		
		ResolverPanelsListInfo (ckbase);
		//這是相機控制的路徑
		//相機資訊
		ResolverCamera (ckbase ["camerainfo"]);

		//影片資訊
		ResolverVideo (ckbase ["videoinfo"]);

		// 圖片資訊
		ResolverImage (ckbase ["imageinfo"]);

		//按钮資訊
		ResolverButton (ckbase ["buttoninfo"]);
		
		//音效資訊
		ResolverAudio (ckbase ["audioinfo"]);
		//模型交互信息
		ResolverClickInfo (ckbase ["clickinfo"]);
		//文字資訊
		ResolverText (ckbase ["textinfo"]);
		//開啟事件資料
		ResolverOpenState (ckbase ["openeventstate"]);
		//關閉事件資料
		ResolverCloseState (ckbase ["closeeventstate"]);

		if (GeographyKnowledgeManager.instance == null)
		{
			// The geography manager is added to this GameObject the first time it is needed and
			// reused afterwards.
			GeographyKnowledgeManager.instance = this.gameObject.AddComponent<GeographyKnowledgeManager>();
		}

		// Model resolution waits for the geography manager's callback, as in the chemistry path.
		GeographyKnowledgeManager.instance.LoadGeographyKnowledgeJson(ckbase,SaveGameObject,()=>
		{
			//模型資訊
			ResolverModel(ckbase["modelinfo"]);
		});

	}

	//科普
	public void LoadScienceJson(JsonData json)
	{
		OpenTargets.Clear ();
		CloseTargets.Clear ();
		m_KnowledgeTargrts.Clear ();
		
		
		JsonData ckbase = json["Base"];
		// The science manager has to exist before the slot and drop image sections below are read,
		// so it is added first.
		if (ScienceKnowledgeManager.instance == null)
		{
			ScienceKnowledgeManager.instance = this.gameObject.AddComponent<ScienceKnowledgeManager>();
		}


		ResolverPanelsListInfo (ckbase);
		//影片資訊
		ResolverVideo (ckbase ["videoinfo"]);
		//這是相機控制的路徑
		//相機資訊
		ResolverCamera (ckbase ["camerainfo"]);
		//音效資訊
		ResolverAudio (ckbase ["audioinfo"]);
		//按钮資訊
		ResolverButton (ckbase ["buttoninfo"]);
		//模型交互信息
		ResolverClickInfo (ckbase ["clickinfo"]);
		//文字資訊
		ResolverText (ckbase ["textinfo"]);

		// Guide screens, slot images and drop images are optional sections; the sections before
		// them are read unconditionally.
		if (ckbase.Contains ("guideInfo"))
		{
			ResolverGuideInterface(ckbase ["guideInfo"]);
		}
		if (ckbase.Contains ("imageinfo_slot"))
		{
			ScienceKnowledgeManager.instance.ResolverImageSciene(ckbase["imageinfo_slot"],SaveGameObject);
		}
		if (ckbase.Contains ("imagedrop"))
		{
			ScienceKnowledgeManager.instance.ResolverDeopImageSciene(ckbase["imagedrop"],SaveGameObject);
		}

		if (ckbase.Contains ("imageinfo")) {
			// 圖片資訊 ,放在卡槽后面，这样只是有图的要加载图了
			ResolverImage (ckbase ["imageinfo"]);
		}
		//開啟事件資料
		ResolverOpenState (ckbase ["openeventstate"]);
		//關閉事件資料
		ResolverCloseState (ckbase ["closeeventstate"]);
		
		// The science models must all be created before the two container sections are read,
		// because containers refer to model ids; ResolverScienceModel calls back only after its
		// last model has loaded.
		ScienceKnowledgeManager.instance.LoadScienceKnowledgeJson(ckbase,SaveGameObject, () => {
			if (ckbase.Contains ("science_model_info")) {
				ResolverScienceModel(ckbase["science_model_info"], () => {
					if (ckbase.Contains ("science_model_container")) {
						ResolverScienceModelContainer (ckbase ["science_model_container"]);
					}
					if (ckbase.Contains ("model_drag_container")) {
						ResolverSicenModeDragContainer (ckbase ["model_drag_container"]);
					}
				});
			}
			
		});
		
	}
	/// <summary>
	/// 加载地理8.1后的数据
	/// </summary>
	public void LoadGeographyJson_8_1(JsonData kconf, JsonData vhotfixAll, JsonData vhotfix, string bookAll, string book, Action onDone, bool tryLoadAB = true)
	{
		// totalBytes is the size the hot-update module reports it must fetch; progress messages
		// carry kilobyte counts built from it.
		int totalBytes = Main.NeedDownloadBytes (vhotfixAll, vhotfix, bookAll, book);
		VLog.LogError ("totalBytes - " + totalBytes);

		Dictionary<string, int> fileProgresss = new Dictionary<string, int>();

		// The dictionary is still empty, so the first message reads as zero of the total.
		string loadProgress = ToLoadingProgressStr (CalByteCnt (fileProgresss), totalBytes);
		VLog.LogError ("loadProgress - " + loadProgress);

		Singleton<EventMgr>.GetInst().EventTrigger(GameEvent.CON_BTN_SHOWLOADING, loadProgress );

		// A new GameObject named "Main" under the game manager holds the asset-bundle loader and
		// the update runner for this download.
		GameObject goExtend = new GameObject ("Main");
		goExtend.transform.parent = CGameManager.instance.gameObject.transform;
		LoadAB abLoader = goExtend.AddComponent<LoadAB> ();
		// Init takes three callbacks: one for overall success, one per finished file (unused
		// here), and one for byte progress while a file downloads.
		goExtend.AddComponent<Main> ().Init (kconf, vhotfixAll, vhotfix, bookAll, book, delegate() {
				VLog.LogError("热更成功！！" + kconf);
				// After success, the rest waits 1.5 seconds on the shared coroutine manager before
				// loading bundles and reporting completion.
				obterix.VUnityInstance<obterix.VCoroutineMgr>.Instance.StartCoroutine(
					Main.rWaitDo(1.5f, ()=>{

						if (tryLoadAB) {
							// The bundle list is a JSON string stored under
							// Base.others[0].initABAssets and parsed into the loader's settings.
							JsonData jdBase = VExtend.JGetRef<JsonData>(VExtend.JGetRef<JsonData>(VExtend.JGetRef<JsonData>(kconf, "Base"), "others"), 0);
							string strABs = VExtend.JGetString (jdBase, "initABAssets"); // 0因为就放到others[0]里面
							abLoader.InitLoadInfos (VExtend.ToJsonData(strABs));
							abLoader.Init (goExtend.transform);
						}

						// Completion is reported as total out of total, since the progress
						// callback stops sending once the sum reaches the total.
						string loadProgress_ = ToLoadingProgressStr (totalBytes, totalBytes);
						Singleton<EventMgr>.GetInst().EventTrigger(GameEvent.CON_BTN_SHOWLOADING, loadProgress_ );

						// mute
						Singleton<EventMgr>.GetInst ().EventTrigger (GameEvent.BUFF_MUTE, 1);
						// Raises the default lesson event and then runs the caller's continuation,
						// if one was given.
						Singleton<EventMgr>.GetInst().EventTrigger(GameEvent.K_CHANGE_DEFAULT);
						if (onDone != null)
							onDone();
					})
				);

		}, (bool got, string modName, string filename,byte[] fileData)=>{ // 单个文件下载完の回调
		}, (modName, filename, byteCnt)=>{ // 下载该文件过程中の回调
			// Progress is keyed by module and file name, and each callback replaces that file's
			// byte count instead of adding to it. Example: counts of 300 for "a/x" and 500 for
			// "b/y" give 800 bytes, sent as "0|2" against a total of 2048.
			string modfilename = string.Format ("{0}/{1}", modName, filename);
			Debug.LogError ("modfilename" + modfilename);
			if (!fileProgresss.ContainsKey (modfilename))
				fileProgresss [modfilename] = 0;
			fileProgresss [modfilename] = byteCnt;

			string curLoadProgress = ToLoadingProgressStr (CalByteCnt (fileProgresss), totalBytes);
			// Messages are sent only while the sum is below the total, so the final full value
			// comes from the success path alone.
			if (CalByteCnt (fileProgresss) < totalBytes)
				Singleton<EventMgr>.GetInst().EventTrigger(GameEvent.CON_BTN_SHOWLOADING, curLoadProgress );
			// Each progress callback restarts the loading timeout, so a slow but moving download
			// is not cut off.
			CKnowledgeABManager.instance.ResetLoadingTimeout();
		});
	}

	/// <summary>
	/// Adds up the per-file counts as int in unchecked arithmetic, so a sum beyond int.MaxValue
	/// wraps to a negative number; an empty dictionary gives 0.
	/// </summary>
	public static int CalByteCnt(Dictionary<string, int> progresss)
	{
		int tot = 0;
		foreach (var e in progresss.Values) {
			tot += e;
		}
		return tot;
	}

	/// <summary>
	/// Formats "current|total" in whole kilobytes, truncating toward zero. Example: 1536 and 2048
	/// bytes give "1|2", and 1023 bytes gives "0".
	/// </summary>
	public static string ToLoadingProgressStr( int curBytes, int totalBytes)
	{
		return ((int)(curBytes / 1024.0f)).ToString() + "|" + ((int)(totalBytes / 1024.0f)).ToString();
	}
	/// <summary>
	/// Same download flow as LoadGeographyJson_8_1, but the bundle load and completion messages run
	/// at once on success, without the delay, the optional skip or a continuation.
	/// </summary>
	public void LoadSpecialScienceJson(JsonData kconf, JsonData vhotfixAll, JsonData vhotfix, string bookAll, string book)
	{
		int totalBytes = Main.NeedDownloadBytes (vhotfixAll, vhotfix, bookAll, book);
		VLog.LogError ("totalBytes - " + totalBytes);

		Dictionary<string, int> fileProgresss = new Dictionary<string, int>();

		string loadProgress = ToLoadingProgressStr (CalByteCnt (fileProgresss), totalBytes);
		VLog.LogError ("loadProgress - " + loadProgress);

		Singleton<EventMgr>.GetInst().EventTrigger(GameEvent.CON_BTN_SHOWLOADING, loadProgress );

		GameObject goExtend = new GameObject ("Main");
		goExtend.transform.parent = CGameManager.instance.gameObject.transform;
		LoadAB abLoader = goExtend.AddComponent<LoadAB> ();
		goExtend.AddComponent<Main> ().Init (kconf, vhotfixAll, vhotfix, bookAll, book, delegate() {
			VLog.LogError("热更成功！！");
			// Always reads the bundle list from Base.others[0].initABAssets; there is no flag here
			// to skip the bundle load.
			JsonData jdBase = VExtend.JGetRef<JsonData>(VExtend.JGetRef<JsonData>(VExtend.JGetRef<JsonData>(kconf, "Base"), "others"), 0);
			string strABs = VExtend.JGetString (jdBase, "initABAssets"); // 0因为就放到others[0]里面
			abLoader.InitLoadInfos (VExtend.ToJsonData(strABs));
			abLoader.Init (goExtend.transform);
			string loadProgress_ = ToLoadingProgressStr (totalBytes, totalBytes);
			Singleton<EventMgr>.GetInst().EventTrigger(GameEvent.CON_BTN_SHOWLOADING, loadProgress_ );
			Singleton<EventMgr>.GetInst ().EventTrigger (GameEvent.BUFF_MUTE, 1);
			Singleton<EventMgr>.GetInst().EventTrigger(GameEvent.K_CHANGE_DEFAULT);

		}, (bool got, string modName, string filename,byte[] fileData)=>{ // 单个文件下载完の回调
		}, (modName, filename, byteCnt)=>{ // 下载该文件过程中の回调
			string modfilename = string.Format ("{0}/{1}", modName, filename);
			if (!fileProgresss.ContainsKey (modfilename)) {
				fileProgresss [modfilename] = 0;
			}
			// Each callback replaces this file's count, and the total is summed again from every
			// file's latest value.
			fileProgresss [modfilename] = byteCnt;

			
			string curLoadProgress = ToLoadingProgressStr (CalByteCnt (fileProgresss), totalBytes);
			VLog.LogError ("loadProgress - " + curLoadProgress + " - " + filename );
			if (CalByteCnt (fileProgresss) < totalBytes)
				Singleton<EventMgr>.GetInst().EventTrigger(GameEvent.CON_BTN_SHOWLOADING, curLoadProgress );
			CKnowledgeABManager.instance.ResetLoadingTimeout();
		});
	}
	/// <summary>
	/// Waits the given seconds of scaled game time, then runs the callback if there is one.
	/// </summary>
	IEnumerator WaitForInvoke(float time,Action callback)
	{
		yield return new WaitForSeconds(time);
		if(callback != null)
		{
			callback();
		}
	}
	IEnumerator WaitForUnLoadAB(float time)
	{
		yield return new WaitForSeconds(time);
	}

	/// <summary>
	/// The first object saved for an id stays; a later save with the same id is logged and dropped
	/// instead of throwing, unlike the resolvers that call Add directly.
	/// </summary>
	private void SaveGameObject(int id,GameObject obj)
	{
		if( !m_KnowledgeTargrts.ContainsKey(id) )
		{
			m_KnowledgeTargrts.Add(id,obj);
		}
		else
		{
			DebugHelper.LogError("SaveGameObject id already have："+id);
		}
	}

	/// <summary>
	/// For knowledge types other than "1", "2" and "4", raises the lesson's opening events one
	/// frame later; for those three types nothing happens here.
	/// </summary>
	public void ChangeDefaultEvent()
	{
		string knowledgeType = CUserInfoManager.instance.m_nCurrKnowledgeType;
		if( knowledgeType != "1" && knowledgeType != "2" && knowledgeType != "4" )
		{
			// Started by name, so the coroutine can also be stopped by that name.
			StartCoroutine("WaitForCreatInit");
		}
	}


	public IEnumerator WaitForCreatInit()
	{
		// Waits until the end of the frame so objects created earlier in this frame are registered
		// before event 0 opens the default set.
		yield return new WaitForEndOfFrame();
		CKEventManager.instance.NotifyKListener(0);

		if (CUserInfoManager.instance.m_nCurrKnowledgeType == "3")
		{
			// The type "3" lesson also advances its first step once event 0 has been raised.
			PhysicsKnowledgeManager.instance.PlayNextBtnClick();
		}
		Singleton<EventMgr>.GetInst().EventTrigger(GameEvent.K_CHANGE_DEFAULT);
	}

	/// <summary>
	/// Reads each entry's "enventid" (spelled so in the data) and its "objectids". An id that fails
	/// to parse becomes 0, the same id WaitForCreatInit raises; entries with no object ids add
	/// nothing. A second entry for the same event id makes Dictionary.Add throw.
	/// </summary>
	public void ResolverOpenState(JsonData Info,Action callback = null)
	{
		int count = Info.Count;
		for (int i = 0; i < count; i++) {
			JsonData EventInfo = Info [i];
			
			List<int> targets = new List<int>();
			int EventID;
			int.TryParse (EventInfo ["enventid"].ToString (), out EventID);
			JsonData targets_Json = EventInfo ["objectids"];
			int num = targets_Json.Count;
			if (num > 0) {
				for (int j = 0; j < num; j++) {
					int target;
					// A non-numeric object id is added as 0.
					int.TryParse(targets_Json[j].ToString(),out target); 
					targets.Add (target);
				}
				OpenTargets.Add (EventID, targets);
			}
		}
		if(callback != null)
		{
			callback();
		}
	}

	/// <summary>
	/// Works like ResolverOpenState but skips blank object ids after trimming. Example: ["12", " ",
	/// "15"] gives the list [12, 15]. A repeated event id still makes Dictionary.Add throw.
	/// </summary>
	private void ResolverCloseState(JsonData Info , Action callback = null)
	{
		int count = Info.Count;
		for (int i = 0; i < count; i++) {
			JsonData EventInfo = Info [i];

			List<int> targets = new List<int>();
			if(EventInfo ["enventid"].ToString () != null)
			{
				int EventID;
				int.TryParse (EventInfo ["enventid"].ToString (), out EventID);
				JsonData targets_Json = EventInfo ["objectids"];
				int num = targets_Json.Count;
				if (num > 0) {
					for (int j = 0; j < num; j++) {
						string str = targets_Json[j].ToString().Trim();
						if( !string.IsNullOrEmpty(str) )
						{
							int target;
							int.TryParse(str,out target); 
							targets.Add (target);
						}
					}
					CloseTargets.Add (EventID, targets);
				}
			}
		}
		if(callback != null)
		{
			callback();
		}
	}

	/// <summary>
	/// Builds one text object per entry with a non-empty path; an empty path is logged and skipped.
	/// Each item in the entry's "dic" is one text block, with a key, a position, a size and a
	/// nested "dic" of styled runs.
	/// </summary>
	private void ResolverText(JsonData textInfo,Action callback = null)
	{
		int count = textInfo.Count;
		for (int i = 0; i < count; i++) {

			JsonData CurrInfo = textInfo [i];

			if( CurrInfo["path"].ToString().Length <= 0 )
			{
				DebugHelper.LogError("ResolverText Path is Null!");
				continue;
			}

			CKTextInfo cktextinfo = new CKTextInfo ();
			// A non-numeric "id" makes int.Parse throw and stops the whole load.
			cktextinfo.m_id = int.Parse (CurrInfo ["id"].ToString ());
			cktextinfo.path = (CurrInfo ["path"]).ToString ();


			JsonData mDicMapList = CurrInfo["dic"];
			int UINum = mDicMapList.Count;

			for(int j = 0; j < UINum; j++)
			{
				JsonData InfoItem = mDicMapList[j];
				JsonData mMapItem = InfoItem ["dic"];
				int tnum = mMapItem.Count;
				List<CRichTextTarget> listTips = new List<CRichTextTarget> ();

				//文本富文本栏
				for(int k = 0;k < tnum;k++){
					JsonData jMapItem = mMapItem[k];
					CRichTextTarget ct = new CRichTextTarget();

					// "b" and "i" must hold "true" or "false"; any other text makes bool.Parse
					// throw.
					ct.m_isB = bool.Parse(jMapItem["b"].ToString());
					ct.m_isI = bool.Parse(jMapItem["i"].ToString());
					// Runs in the "K/Text/Center" text default to size 50, and an explicit
					// non-empty "size" in the run replaces that default.
					if(cktextinfo.path.Equals("K/Text/Center"))
					{
						ct.m_nSize = 50;
					}
					if(jMapItem["size"].ToString().Length > 0)
					{
						ct.m_nSize = int.Parse(jMapItem["size"].ToString());
					}
					if(jMapItem["color"].ToString().Length > 0)
					{
						ct.m_strColor = jMapItem["color"].ToString();
					}
					ct.m_strText = jMapItem["val"].ToString();
					listTips.Add(ct);
				}
				//文本大小及位置
				CKUIBase cktextbase = new CKUIBase();

				//序号
				int mapKey = int.Parse(InfoItem["key"].ToString());
				cktextbase.m_UIPos = JsonToVector2(InfoItem["pos"]);
				cktextbase.m_UIsizeDelta = JsonToVector2(InfoItem["size"]);
				// When two blocks share a key, the first block's layout and runs are kept.
				if(!cktextinfo.m_DicUIInfos.ContainsKey(mapKey))
					cktextinfo.m_DicUIInfos.Add(mapKey,cktextbase);

				//文本内容
				if(!cktextinfo.m_DicTipsMap.ContainsKey(mapKey))
					cktextinfo.m_DicTipsMap.Add(mapKey,listTips);
			}

			
			GameObject textBaseObj =
			m_KUIManager.CreateText (cktextinfo.path, cktextinfo);
			// A repeated text id makes Dictionary.Add throw here, unlike the camera, audio and
			// model callbacks, which skip repeats.
			m_KnowledgeTargrts.Add(cktextinfo.m_id, textBaseObj);
		}
		if (callback != null) {
			callback();
		}
	}

	/// <summary>
	/// Creates one guide screen per entry from its "textinfo" and "audiopath" values, registered
	/// under its id; a repeated id makes Dictionary.Add throw.
	/// </summary>
	private void ResolverGuideInterface(JsonData  Info,Action callback = null)
	{
		int count = Info.Count;
		
		for (int i = 0; i < count; i++) {
			
			JsonData CurrInfo = Info [i];
			
			string path = (CurrInfo ["textinfo"]).ToString();
			string audiopath = (CurrInfo ["audiopath"]).ToString();
			int id = int.Parse (CurrInfo ["id"].ToString ());
			
			GameObject GuideInterfaceObj = m_KUIManager.CreateGuideInterface (path, audiopath);
			m_KnowledgeTargrts.Add(id, GuideInterfaceObj);

		}
		if (callback != null) {
			callback();
		}
	}
	
	/// <summary>
	/// Entries with an empty path are logged and skipped; the others become image objects
	/// registered under their id, where a repeated id throws.
	/// </summary>
	private void ResolverImage(JsonData Info,Action callback= null)
	{
		int count = Info.Count;
		for (int i = 0; i < count; i++) {
			
			JsonData CurrInfo = Info [i];

			string path = (CurrInfo ["path"]).ToString();
			
			if( path.Length <= 0 )
			{
				DebugHelper.LogError("ResolverImage Path is Null!");
				continue;
			}

			CKImageInfo ckimageinfos = ReadImageInfo(CurrInfo);
			GameObject PartScreenObj = m_KUIManager.CreateImage (path, ckimageinfos);
			m_KnowledgeTargrts.Add(ckimageinfos.m_id, PartScreenObj);
		}
		if (callback != null) {
			callback();
		}
	}

	/// <summary>
	/// The image of one "imageinfo" entry; the physics lessons read theirs the same way.
	/// </summary>
	public CKImageInfo ReadImageInfo(JsonData CurrInfo)
	{
		CKImageInfo ckimageinfos = new CKImageInfo();
		ckimageinfos.m_id = int.Parse (CurrInfo ["id"].ToString ());
		
		JsonData mDicMapList = CurrInfo["dic"];
		int UINum = mDicMapList.Count;
		
		for(int j = 0; j < UINum; j++)
		{
			JsonData InfoItem = mDicMapList[j];
			CKUIBase ckmImageInfo = new CKUIBase ();
			
			//序号
			int mapKey = int.Parse(InfoItem["key"].ToString());
			//图片
			string imgstr = InfoItem["val"].ToString();
			
			ckmImageInfo.m_UIPos = JsonToVector2(InfoItem["pos"]);
			ckmImageInfo.m_UIsizeDelta = JsonToVector2(InfoItem["size"]);
			
			if( !ckimageinfos.m_DicImagesMap.ContainsKey(mapKey))
				ckimageinfos.m_DicImagesMap.Add(mapKey,imgstr);
			if( !ckimageinfos.m_DicUIBaseMap.ContainsKey(mapKey))
				ckimageinfos.m_DicUIBaseMap.Add(mapKey,ckmImageInfo);
			
		}
		return ckimageinfos;
	}
	
	/// <summary>
	/// Entries with an empty path are logged and skipped; a repeated video id makes Dictionary.Add
	/// throw.
	/// </summary>
	private void ResolverVideo(JsonData Info, Action callback= null)
	{
		int count = Info.Count;

		for (int i = 0; i < count; i++) {


			JsonData CurrVideo = Info [i];

			string path = (CurrVideo ["path"]).ToString();
			if( path.Length <= 0 )
			{
				DebugHelper.LogError("ResolverVideo Path is Null!");
				continue;
			}
			CKVideoInfo ckVideo = ReadVideoInfo(CurrVideo);
			GameObject PartVideoObj = m_KUIManager.CreateVideo (path,ckVideo);
			m_KnowledgeTargrts.Add(ckVideo.m_id, PartVideoObj);
		}
		if (callback!= null)
			callback();
	}

	/// <summary>
	/// The video of one "videoinfo" entry, its bundle fetched as it is read; the physics lessons
	/// read theirs the same way.
	/// </summary>
	public CKVideoInfo ReadVideoInfo(JsonData CurrVideo)
	{
		CKVideoInfo ckVideo = new CKVideoInfo();
		ckVideo.m_id = int.Parse (CurrVideo ["id"].ToString ());
		if (CurrVideo.Keys.Contains ("url")) {
			ckVideo.m_strVideoABURL = Singleton<PostMgr>.GetInst().GetPlatformModelUrl(CurrVideo, "url");
			if(ckVideo.m_strVideoABURL.Length > 0) {
				// AB包下载完成，正在出来视频
				Singleton<EventMgr>.GetInst().EventTrigger(GameEvent.CON_UPDATEKNOWBASEDONE, 1 );
				CKnowledgeABManager.instance.GetAssetBundle(ckVideo.m_strVideoABURL,
					CUserInfoManager.instance.m_CurrKnowledgeVersion, ab => {
						Singleton<EventMgr>.GetInst().EventTrigger(GameEvent.CON_UPDATEKNOWSUBOK );
					});
			}
		}
		JsonData mDicMapList = CurrVideo["dic"];
		int UINum = mDicMapList.Count;
		for(int j = 0; j < UINum;j++){
			JsonData jvideoItem = mDicMapList[j];
			int key = int.Parse(jvideoItem["key"].ToString());
			string val = jvideoItem["val"].ToString();
			// A repeated key inside "dic" makes Dictionary.Add throw here, unlike the image
			// reader, which keeps the first.
			ckVideo.m_DicVideosMap.Add(key,val);
			
			CKUIBase ckVideoBase = new CKUIBase ();
			ckVideoBase.m_UIPos = JsonToVector2(jvideoItem["pos"]);
			ckVideoBase.m_UIsizeDelta = JsonToVector2(jvideoItem["size"]);
			ckVideo.m_DicUIBasesMap.Add(key,ckVideoBase); 
		}
		return ckVideo;
	}
	
	private void ResolverButton(JsonData BInfo, Action callback = null)
	{
		int num = BInfo.Count;
		for(int i = 0;i<num;i++){
			
			JsonData buttoninfo = BInfo[i];
			string path = (buttoninfo["path"]).ToString();
			if( path.Length <= 0 )
			{
				DebugHelper.LogError("ResolverButton Path is Null!");
				continue;
			}
			CKButtonInfo btn = ReadButtonInfo(buttoninfo);
			GameObject PartThirdButtonObj = m_KUIManager.CreateButton (path, btn);
			m_KnowledgeTargrts.Add(btn.m_id, PartThirdButtonObj);
		}

		if (callback!= null)
			callback();
	}

	/// <summary>
	/// The button of one "buttoninfo" entry; the physics lessons read theirs the same way.
	/// </summary>
	public CKButtonInfo ReadButtonInfo(JsonData buttoninfo)
	{
		CKButtonInfo btn = new CKButtonInfo();
		
		btn.m_nEventID = int.Parse(buttoninfo["eventid"].ToString());
		btn.m_id = int.Parse(buttoninfo["id"].ToString());
		btn.m_strTips = (buttoninfo["text"]).ToString();
		btn.m_strImageURL = (buttoninfo["bg"]).ToString();
		// The highlighted and pressed sprites are read only when their values are not null;
		// otherwise the info keeps its own default.
		if (buttoninfo["highlightedurl"] != null) {
			btn.m_HighlightedSpriteUrl =(buttoninfo["highlightedurl"]).ToString();
		}
		if (buttoninfo["pressedurl"] != null) {
			btn.m_PressedSpriteUrl =(buttoninfo["pressedurl"]).ToString();
		}
		btn.m_UIPos = JsonToVector2(buttoninfo["pos"]);
		btn.m_UIsizeDelta = JsonToVector2(buttoninfo["size"]);
		return btn;
	}

	//解析交互信息
	private void ResolverClickInfo(JsonData events ,  Action callback = null)
	{
		int count = events.Count;
		m_KnowledgeModelClick.Clear();
		for(int i = 0;i<count;i++)
		{
			JsonData CurrInfo = events[i];
			string KnowledgeName = CurrInfo["name"].ToString();
			int Eventid = int.Parse(CurrInfo["eventid"].ToString());
			
			if (!m_KnowledgeModelClick.ContainsKey (KnowledgeName)) {

				m_KnowledgeModelClick.Add (KnowledgeName, Eventid);
			} else {
				Debug.Log ("KnowledgeModelClick ==>have the key:" + KnowledgeName);
			}
		}
		if (callback != null) {
			callback();
		}
	}
	//监听模型交互
	public void DetectionModelClick(string key)
	{
		if(m_KnowledgeModelClick.ContainsKey(key))
		{
			CKEventManager.instance.NotifyKListener(m_KnowledgeModelClick[key]);
		}
	}
	
	/// <summary>
	/// Creates each configured camera; the creation callback renames the camera object to its id
	/// and registers it, keeping the first object when ids repeat.
	/// </summary>
	private void ResolverCamera(JsonData js, Action callback = null)
	{
		int count = js.Count;
		for (int i = 0; i < count; i++) {
			
			CKCameraInfo ci = ReadCameraInfo (js [i]);

			m_CKCameraManager.InitCKCamera (ci, delegate(GameObject target) {
				if(!m_KnowledgeTargrts.ContainsKey(ci.m_id))
				{
					target.name = ci.m_id.ToString();
					m_KnowledgeTargrts.Add (ci.m_id, target);
				}
			},false);
		}
		if (callback != null) {
			callback();
		}
	}

	/// <summary>
	/// The camera of one "camerainfo" entry; the physics lessons read theirs the same way.
	/// </summary>
	public CKCameraInfo ReadCameraInfo(JsonData cameraCurr)
	{
		CKCameraInfo ci = new CKCameraInfo ();
		
		
		ci.m_DefaultPosition = JsonToVector3 (cameraCurr ["pos"]);
		ci.m_DefaultRotation = JsonToVector3 (cameraCurr ["rot"]);
		ci.m_DefaultScale = JsonToVector3 (cameraCurr ["scale"]);
		ci.m_CenterPos = JsonToVector3 (cameraCurr ["centerpos"]);
		ci.m_id = int.Parse (cameraCurr ["id"].ToString ());
		ci.m_CamerPostURL = (cameraCurr ["url"]).ToString ();
		ci.m_CamerPostName = (cameraCurr ["name"]).ToString ();
		ci.path = (cameraCurr ["path"]).ToString ();
		JsonData rect = cameraCurr ["rect"];
		ci.m_CameraRectX = float.Parse((rect ["x"]).ToString ());
		ci.m_CameraRectY = float.Parse((rect ["y"]).ToString ());
		ci.m_CameraRectW = float.Parse((rect ["w"]).ToString ());
		ci.m_CameraRectH = float.Parse((rect ["h"]).ToString ());

        string strotherInfo = VExtend.JGetString(cameraCurr, "otherInfo");
        if (!string.IsNullOrEmpty(strotherInfo))
        {
            ci.otherConf = VExtend.ToJsonData(strotherInfo);
        }
		return ci;
	}

	/// <summary>
	/// Builds one audio source per entry. Clips are keyed by their own "key", and repeated keys
	/// keep the first value; the object registers through the creation callback, first object per
	/// id.
	/// </summary>
	private void ResolverAudio(JsonData js, Action callback = null)
	{
		int count = js.Count;
		for(int i = 0;i<count;i++)
		{
			JsonData jsAudio = js[i];
			CKAudioInfo ai = new CKAudioInfo();
			ai.path = jsAudio["path"].ToString();
			ai.m_id = int.Parse(jsAudio["id"].ToString());
			if(jsAudio["auto"] != null)
			{
				if(jsAudio["auto"].ToString().Length <= 0)
				{
					ai.m_isAuto = false;
				}
				else
				{
					// In the data, "0" means automatic play and any other number means manual; an
					// empty value means manual.
					ai.m_isAuto = int.Parse(jsAudio["auto"].ToString()) == 0;
				}
			}
			Debug.Log ("ResolverAudio ai.m_isAuto " + ai.path + " - " + ai.m_isAuto);
			//自动播放变量影响 先设为自动播放
			ai.m_isAuto = true;
			JsonData jsClips = jsAudio["clips"];
			int jsclipscount = jsClips.Count;
			for(int j = 0;j<jsclipscount;j++)
			{
				JsonData clip = jsClips[j];
				int key = int.Parse(clip["key"].ToString());
				string val = clip["val"].ToString();
				if(!ai.m_AudioClips.ContainsKey(key))
				{
					ai.m_AudioClips.Add(key,val);
				}
			}

			m_CKAudioManager.CreateAudioSoure(ai,delegate(GameObject target) {
				if(!m_KnowledgeTargrts.ContainsKey(ai.m_id))
				{
					m_KnowledgeTargrts.Add (ai.m_id, target);
				}
			});
		}
		if (callback != null) {
			callback();
		}
	}

	/// <summary>
	/// Announces the expected models to the loading display first, then creates each one; each
	/// registers only when its callback fires.
	/// </summary>
	private void ResolverModel(JsonData model , Action callback = null)
	{
		int num_model = model.Count;
		ReportModelLoadUnits(num_model);
		for(int i = 0; i < num_model; i++)
		{
			CKModelInfo mi = ReadModelInfo(model[i]);
			m_KnowledgeModelManager.CreateModel(mi, delegate(GameObject target) {
				if(!m_KnowledgeTargrts.ContainsKey(mi.m_id))
				{
					m_KnowledgeTargrts.Add(mi.m_id, target);
				}
			});
		}
		if (callback != null) {
			callback();
		}
	}

	/// <summary>
	/// Tells the loading display how many models to expect; the physics lessons report theirs the
	/// same way.
	/// </summary>
	public void ReportModelLoadUnits(int num_model)
	{
		// With at least one model, the display expects that many completions, which the model
		// loads then report. With none, it is told to expect one unit and that unit is completed
		// at once, so the display can still finish. Example: 3 models send 3; 0 models send 1 and
		// then the completion.
		if(num_model > 0)
		{
			Singleton<EventMgr>.GetInst().EventTrigger(GameEvent.CON_UPDATEKNOWBASEDONE, num_model);
		}
		else
		{
			Singleton<EventMgr>.GetInst().EventTrigger(GameEvent.CON_UPDATEKNOWBASEDONE, 1);
			Singleton<EventMgr>.GetInst().EventTrigger(GameEvent.CON_UPDATEKNOWSUBOK);
		}
	}

	/// <summary>
	/// The model of one "modelinfo" entry; the physics lessons read theirs the same way.
	/// </summary>
	public CKModelInfo ReadModelInfo(JsonData ModelCurr)
	{
		// Reads the default pose, then optional per-key poses from "type" and animation clips from
		// "clips"; "id" must be numeric.
		CKModelInfo mi = new CKModelInfo();
		mi.m_DefaultPosition = JsonToVector3(ModelCurr["pos"]);
		mi.m_DefaultRotation = JsonToVector3(ModelCurr["rot"]);
		mi.m_DefaultScale = JsonToVector3(ModelCurr["scale"]);
		mi.m_id = int.Parse(((ModelCurr ["id"].ToString ())));


		if (ModelCurr.Contains ("type"))
		{
			LitJson.JsonData cur_3d_model = ModelCurr["type"];
			int num = cur_3d_model.Count;
			for(int j = 0; j < num; j++)
			{

				// Pose entries with an empty key or an empty "pos" are skipped; a repeated key
				// makes Dictionary.Add throw.
				if(((cur_3d_model[j]["key"]).ToString().Length > 0))
				{
					int key = int.Parse((cur_3d_model[j]["key"]).ToString());
					CK3DBASE tmp_3DBASE = new CK3DBASE ();
					if(((cur_3d_model[j]["pos"]).ToString().Length > 0))
					{
						tmp_3DBASE.m_DefaultPosition = JsonToVector3(cur_3d_model[j]["pos"]);
						tmp_3DBASE.m_DefaultRotation = JsonToVector3(cur_3d_model[j]["rot"]);
						tmp_3DBASE.m_DefaultScale = JsonToVector3(cur_3d_model[j]["scale"]);
						mi.m_Dic3DBASEMap.Add(key,tmp_3DBASE);
					}
				}
			}
		}
		LitJson.JsonData CurrInfo = ModelCurr["clips"];			
		int count = CurrInfo.Count;		
		for(int i2 = 0; i2 < count; i2++)
		{
			LitJson.JsonData item = CurrInfo[i2];		
			// Clip entries with an empty key or empty value are skipped; a repeated key makes
			// Dictionary.Add throw.
			if((item["key"].ToString().Length > 0))
			{
				int key = int.Parse((item["key"]).ToString());
				if(item["val"].ToString().Length > 0)
				{
					string val = (item["val"]).ToString();
					mi.m_ModelAnimationClips.Add(key,val);
                }
			}
			
		}

		string url = (ModelCurr["path"]).ToString();
		// "path" is kept as the scene path while the download address comes from the
		// platform-specific "url"; the bundle is tagged with the user's current knowledge version.
		mi.m_ModelUrl = Singleton<PostMgr>.GetInst().GetPlatformModelUrl(ModelCurr, "url");
		mi.m_ABName = (ModelCurr["name"]).ToString();
		mi.path = url;
		mi.m_strVersion = CUserInfoManager.instance.m_CurrKnowledgeVersion;
		return mi;
	}

	/// <summary>
	/// A null value gives Vector2.zero; a component that fails to parse comes out as 0, since
	/// float.TryParse writes 0 on failure.
	/// </summary>
	public Vector2 JsonToVector2( JsonData data  )
	{
		if( data == null)
		{
			return Vector2.zero;
		}
		Vector2 vector2 = new Vector2();
		float.TryParse (data.TryParse ("x"), out vector2.x);
		float.TryParse (data.TryParse ("y"), out vector2.y);
		return vector2;
	}

	/// <summary>
	/// Same rules as JsonToVector2 with a third component. Example: x "1.5", y "abc", z "2" give
	/// (1.5, 0, 2).
	/// </summary>
	public Vector3 JsonToVector3( JsonData data  )
	{
		if( data == null)
		{
			return Vector3.zero;
		}
		Vector3 vector3 = new Vector3();
		float.TryParse (data.TryParse ("x"), out vector3.x);
		float.TryParse (data.TryParse ("y"), out vector3.y);
		float.TryParse (data.TryParse ("z"), out vector3.z);
		return vector3;
	}

	private void ResolverPanelsListInfo(JsonData baseJson)
	{
		// Panels are handled only when "panel_list" exists; the sub-lists below are then read
		// unconditionally.
		if( baseJson.Contains("panel_list") )
		{
			// When a choice, gap-fill or classify list is present, the whole base object goes
			// along so the question manager can read those lists too.
			if(baseJson.Contains("selectsubjectlist") || 
				baseJson.Contains("gapfillinglist") ||
				baseJson.Contains("classifysubject") )
			{
				CKnowledgeQAMgr.instance.SetQAPanelList(baseJson["panel_list"], baseJson);
			}else
			{
			CKnowledgeQAMgr.instance.SetQAPanelList(baseJson["panel_list"]);
			}
			// Each named sub-list is handed over under its own key string exactly as it appears in
			// the data.
			CKnowledgeQAMgr.instance.SetQAPanelInfo("panell_ist_a",baseJson["panell_ist_a"]);
			CKnowledgeQAMgr.instance.SetQAPanelInfo("panel_list_b",baseJson["panel_list_b"]);
			CKnowledgeQAMgr.instance.SetQAPanelInfo("panel_list_cartoon",baseJson["panel_list_cartoon"]);
			CKnowledgeQAMgr.instance.SetQAPanelInfo("panel_list_gap",baseJson["panel_list_gap"]);
			CKnowledgeQAMgr.instance.SetQAPanelInfo("panel_list_explain",baseJson["panel_list_explain"]);
			ResolverPanelListGap(baseJson["panel_list_gap"]);
			ResolverPanelListExplain(baseJson["panel_list_explain"]);
		}
	}

	/// <summary>
	/// Every gap panel uses one fixed prefab path; each is renamed to its id and registered, where
	/// a repeated id throws.
	/// </summary>
	private void ResolverPanelListGap(JsonData gapInfo)
	{
		int num = gapInfo.Count;
		string path = "K/Experiment/FillAnPanel";
		for(int i = 0; i < num; ++i)
		{
			JsonData CurrInfo = gapInfo[i];
			// The id is cast to string before parsing, so it must be stored as a JSON string, not
			// a number.
			int id = int.Parse ((string)CurrInfo ["id"]);

			
			GameObject titleDesObj = m_KUIManager.CreatePanelGap(path,CurrInfo);
			titleDesObj.name = id.ToString();
			m_KnowledgeTargrts.Add(id, titleDesObj);
		}
	}

	/// <summary>
	/// Like the gap panels, but each explain panel takes its prefab path from the entry.
	/// </summary>
	private void ResolverPanelListExplain(JsonData gapInfo)
	{
		int num = gapInfo.Count;
		for(int i = 0; i < num; ++i)
		{
			JsonData CurrInfo = gapInfo[i];
			int id = int.Parse ((string)CurrInfo ["id"]);
			string path = (string)CurrInfo["path"] ;
			
			GameObject titleDesObj = m_KUIManager.CreatePanelExplain(path,CurrInfo);
			titleDesObj.name = id.ToString();
			m_KnowledgeTargrts.Add(id, titleDesObj);
		}
	}




	#region 体育相关

	/// <summary>
	/// 体育相关知识点初始化
	/// </summary>
	/// <param name="data"></param>
	public void InitKnowledgeManagerForSports(JsonData data)
	{
		// Clears the previous lesson's objects, then runs the sports parse.
		ClearKnowledgeTarget ();
		LoadJsonForSports (data);
	}

	/// <summary>
	/// 体育相关JSON解析
	/// </summary>
	/// <param name="json"></param>
	public void LoadJsonForSports(JsonData json)
	{
		OpenTargets.Clear ();
		CloseTargets.Clear ();
		m_KnowledgeTargrts.Clear ();

		// GameObject.Find only returns active objects, so the window is picked up here only when
		// it is active at load time.
		if( GameObject.Find("CKnowledgePointWindowSports") != null
			&& GameObject.Find("CKnowledgePointWindowSports").GetComponent<CKnowledgePointWindowSports>() != null)
		{
			cknowledgePointWindowSports = GameObject.Find("CKnowledgePointWindowSports").GetComponent<CKnowledgePointWindowSports>();
		}


		JsonData ckbase = json["Base"];

		ResolverPanelsListInfo (ckbase);
		//文字资讯
		ResolverTextForSports (ckbase ["textinfo"]);

		//模型资讯
		ResolverModelForSports (ckbase ["modelinfo"], null, () => { ResolverCameraForSports (ckbase["camerainfo"]); });


		//音效资讯
		ResolverAudioForSports (ckbase ["audioinfo"]);

		//模型闭包信息
		if(ckbase.Contains("modellabel"))
		ResolverLabelForSports (ckbase ["modellabel"]);
		else
		{
			// Without a "modellabel" section the label button is hidden.
			cknowledgePointWindowSports.HideLableBtn();
		}
	}

	//解析文本信息
	private void ResolverTextForSports(JsonData textInfo,Action callback = null)
	{
		// For each text id, textDic keeps the text of the last run in the first block. Example:
		// blocks [["A","B"], ["C"]] store "B"; a first block with no runs stores "". The per-block
		// layout is read but not stored.
		if (textDic != null && textDic.Count != 0) {
			textDic.Clear ();		
		}

		int count = textInfo.Count;
		for (int i = 0; i < count; i++) {

			JsonData CurrInfo = textInfo [i];

			CKTextInfo cktextinfo = new CKTextInfo ();
			// A non-numeric id becomes 0 instead of throwing, so such texts share id 0 and only
			// the first is kept.
			int.TryParse (CurrInfo ["id"].ToString (), out cktextinfo.m_id);
			cktextinfo.path = "K/Text/BlackBoardForSports";

			JsonData mDicMapList = CurrInfo["dic"];
			int UINum = mDicMapList.Count;

			int id = cktextinfo.m_id;
			string text = "";

			for(int j = 0; j < UINum; j++)
			{
				JsonData InfoItem = mDicMapList[j];
				//文本富文本栏
				List<CRichTextTarget> listTips = ReadRichTextRuns(InfoItem ["dic"]);
				if(listTips.Count > 0)
				{
					text = listTips[listTips.Count - 1].m_strText;
				}
				//文本大小及位置
				CKUIBase cktextbase = new CKUIBase();

				//序号
				int mapKey ;
				int.TryParse(InfoItem["key"].ToString(),out mapKey);
				cktextbase.m_UIPos = JsonToVector2ForSports(InfoItem["pos"]);
				cktextbase.m_UIsizeDelta = JsonToVector2ForSports(InfoItem["size"]);

				if(!textDic.ContainsKey(id))
					textDic.Add(id,text);

			}
		}
		if (callback != null) {
			callback();
		}
	}

	/// <summary>
	/// The styled runs of one text block; the physics lessons read theirs the same way.
	/// </summary>
	public List<CRichTextTarget> ReadRichTextRuns(JsonData runs)
	{
		int tnum = runs.Count;
		List<CRichTextTarget> listTips = new List<CRichTextTarget> ();
		for(int k = 0;k < tnum;k++){
			JsonData jMapItem = runs[k];
			CRichTextTarget ct = new CRichTextTarget();

			ct.m_isB = bool.Parse(jMapItem["b"].ToString());
			ct.m_isI = bool.Parse(jMapItem["i"].ToString());
			if(jMapItem["size"].ToString().Length > 0)
			{
				int.TryParse(jMapItem["size"].ToString(),out ct.m_nSize );
			}
			if(jMapItem["color"].ToString().Length > 0)
			{
				ct.m_strColor = jMapItem["color"].ToString();
			}
			ct.m_strText = jMapItem["val"].ToString();
			listTips.Add(ct);
		}
		return listTips;
	}

	//解析模型信息
	private void ResolverModelForSports(JsonData model , Action callback = null , Action onLoadAllModel = null)
	{
		int num_model = model.Count;
		modeSportsIndex = 0;
		maxSportsIndex = model.Count;
		isSpecial = 0;
		// Announces the expected models only when there are some; an empty list announces nothing
		// and sends no completion.
		if(num_model > 0)
		{
			Singleton<EventMgr>.GetInst().EventTrigger(GameEvent.CON_UPDATEKNOWBASEDONE, num_model);
		}
		for(int i = 0; i < num_model; i++)
		{
			JsonData ModelCurr = model[i];

			CKModelInfo mi = new CKModelInfo();
			mi.m_DefaultPosition = JsonToVector3(ModelCurr["pos"]);
			mi.m_DefaultRotation = JsonToVector3(ModelCurr["rot"]);
			mi.m_DefaultScale = JsonToVector3(ModelCurr["scale"]);
			int.TryParse(ModelCurr ["id"].ToString (),out mi.m_id);

			// Same per-key pose reading as ReadModelInfo, except that unparsable keys become 0
			// instead of throwing.
			if (model[i].Contains ("type"))
			{
				LitJson.JsonData cur_3d_model = model[i]["type"];
				int num = cur_3d_model.Count;
				for(int j = 0; j < num; j++)
				{

					if(((cur_3d_model[j]["key"]).ToString().Length > 0))
					{
						int key; 
						int.TryParse((cur_3d_model[j]["key"]).ToString(),out key);
						CK3DBASE tmp_3DBASE = new CK3DBASE ();
						if(((cur_3d_model[j]["pos"]).ToString().Length > 0))
						{
							tmp_3DBASE.m_DefaultPosition = JsonToVector3(cur_3d_model[j]["pos"]);
							tmp_3DBASE.m_DefaultRotation = JsonToVector3(cur_3d_model[j]["rot"]);
							tmp_3DBASE.m_DefaultScale = JsonToVector3(cur_3d_model[j]["scale"]);
							mi.m_Dic3DBASEMap.Add(key,tmp_3DBASE);
						}
					}
				}
			}
			LitJson.JsonData CurrInfo = ModelCurr["clips"];			
			int count = CurrInfo.Count;		
			for(int i2 = 0; i2 < count; i2++)
			{
				LitJson.JsonData item = CurrInfo[i2];		
				if((item["key"].ToString().Length > 0))
				{
					int key;
					int.TryParse((item["key"]).ToString(),out key);
					if(item["val"].ToString().Length > 0)
					{
						string val = (item["val"]).ToString();
						mi.m_ModelAnimationClips.Add(key,val);
					}
				}

			}

			string url = (ModelCurr["path"]).ToString();
			string cuUrl = Singleton<PostMgr>.GetInst().GetPlatformModelUrl(ModelCurr, "url");
			mi.m_ModelUrl = cuUrl;
			mi.m_ABName = (ModelCurr["name"]).ToString();
			mi.path = url;

			//新增加体育数据展示
			string allAnimName = (ModelCurr["allanimname"]).ToString();
			Debug.LogError(mi.m_ABName+" - allAnimName - "+allAnimName);
			int allTextId ;
			int allAudioId;
			int allCameraId;
			// The speed stays 1 when the value is missing or bad.
			float allAnimSpeed = 1;

			int.TryParse( ModelCurr["alltextid"].ToString(), out allTextId);
			int.TryParse ( ModelCurr["allaudioid"].ToString(),out allAudioId);
			int.TryParse(ModelCurr["allcameraid"].ToString(),out allCameraId);
			if(!float.TryParse(ModelCurr["allanimspeed"].ToString(),out allAnimSpeed))
				allAnimSpeed = 1;


			string text = "";
			// Text for the whole animation comes from textDic, filled just before; an unknown id
			// leaves it empty.
			if( textDic.ContainsKey(allTextId))
			{
				text = textDic[allTextId];
			}
			if( null == cknowledgePointWindowSports ) {
				cknowledgePointWindowSports = GameObject.Find("CKnowledgePointWindowSports").GetComponent<CKnowledgePointWindowSports>();
			}


			// The window keeps one set of animation data, cleared and refilled for each model
			// entry, so with several models the last entry's data remains.
			cknowledgePointWindowSports.ClearAllAnimDataForSports();
			if(allAnimName != "")
			{
				// Whole-animation data is set only when a name is given.
				cknowledgePointWindowSports.SetAllNameDataForSports(allAnimName,text,allAudioId,allCameraId,allAnimSpeed);
			}
			JsonData animClips = ModelCurr["animclips"];
			int animClipsCount = animClips.Count;

			cknowledgePointWindowSports.ClearDecomposeAnimDataForSports();
			for(int temp = 0;temp <animClipsCount ;temp++ )
			{

				//动画
				string decompos_ = (animClips[temp]["name"]).ToString();
				int isCrossfade ;
				int.TryParse(animClips[temp]["iscrossfade"].ToString(),out isCrossfade);
				//循环
				int loopnum ;
				int.TryParse(animClips[temp]["loopnum"].ToString(),out loopnum);
				//摄像机位置
				JsonData cameraId = animClips[temp]["cameraeventid"];


				List<int> camerIdList = new List<int>();
				// Camera ids for each split clip must be numeric; int.Parse throws otherwise.
				for(int j = 0; j < cameraId.Count ; ++j) {
					camerIdList.Add(int.Parse(cameraId[j].ToString()));
				}

				List<int> labelIdList = new List<int>();
				// A missing or malformed "labelid" list is only logged, and any ids parsed before
				// the failure are kept.
				try{
					JsonData labelJson = animClips[temp]["labelid"];
					int labelCount = labelJson.Count;
					for(int j = 0; j < labelCount ; j++)
					{
						labelIdList.Add(int.Parse(labelJson[j].ToString()));
					}
				}
				catch
				{
					Debug.LogError("Test  sports");
				}

				//一段的文字
				int textId ;
				int.TryParse(animClips[temp]["textid"].ToString(),out textId);
				string content = "";
				if( textDic.ContainsKey(textId))
				{
					content = textDic[textId];
				}

				int audioId ;
				int.TryParse(animClips[temp]["audioid"].ToString(),out audioId);
				//一段的速度
				float animspeed = 1;
				float.TryParse(CStringExt.ObjToString(animClips[temp]["animspeed"]),out animspeed);

				// Split clips with an empty name are skipped.
				if(decompos_.Length > 0)
				{
					cknowledgePointWindowSports.SetDecomposeAnimDataForSports(decompos_,isCrossfade,loopnum,camerIdList,labelIdList,content,audioId,animspeed);
				}
			}
		
			m_KnowledgeModelManager.CreateModelForSports(mi, delegate(GameObject target) {
				// Only the first object created for an id becomes the window's current target.
				// Whole-animation models set isSpecial to 0; models with split clips only set it
				// to 1.
				if(!m_KnowledgeTargrts.ContainsKey(mi.m_id))
				{
					m_KnowledgeTargrts.Add(mi.m_id, target);
					if(allAnimName != "")
					{
						cknowledgePointWindowSports.SetCurTarget(m_KnowledgeTargrts[mi.m_id]);
						isSpecial = 0;
					}
					else if(animClips.Count > 0){
						cknowledgePointWindowSports.SetCurTarget(m_KnowledgeTargrts[mi.m_id]);
						isSpecial = 1;
					}
				}

				// Runs after every model, not only after the last one.
				if( null != onLoadAllModel ) {
					onLoadAllModel();
				}
			});
		}
		if (callback != null) {
			callback();
		}
	}

	/// <summary>
	/// 创建体育摄像机并初始化界面
	/// </summary>
	/// <param name="parent">父节点.</param>
	public void HandleCamera(GameObject parent)
	{
		foreach(CKCameraInfo ci in cameraDic.Values)
		{
			m_CKCameraManager.InitCKCameraForSports (ci, parent, delegate(GameObject target) {
				target.name = ci.m_id.ToString();
				if(!m_KnowledgeTargrts.ContainsKey(ci.m_id))
				{
					m_KnowledgeTargrts.Add (ci.m_id, target);
				}
			});
		}

		cknowledgePointWindowSports.InitUIForSports(isSpecial);
		Singleton<EventMgr>.GetInst().EventTrigger(GameEvent.K_CHANGE_DEFAULT);
	}



	/// <summary>
	/// Rebuilds cameraDic from the data without creating cameras; HandleCamera creates them later.
	/// A repeated camera id makes Dictionary.Add throw.
	/// </summary>
	private void ResolverCameraForSports(JsonData js, Action callback = null)
	{
		int count = js.Count;
		cameraDic.Clear ();
		for (int i = 0; i < count; i++) {
			
			JsonData cameraCurr = js [i];
			
			CKCameraInfo ci = new CKCameraInfo ();


			ci.m_DefaultPosition = JsonToVector3 (cameraCurr ["pos"]);
			ci.m_DefaultRotation = JsonToVector3 (cameraCurr ["rot"]);
			ci.m_DefaultScale = JsonToVector3 (cameraCurr ["scale"]);
			ci.m_CenterPos = JsonToVector3 (cameraCurr ["centerpos"]);
			int.TryParse(cameraCurr["id"].ToString(),out ci.m_id);
			ci.path = (cameraCurr ["path"]).ToString ();
			JsonData rect = cameraCurr ["rect"];
			ci.m_CameraRectX = float.Parse((rect ["x"]).ToString ());
			ci.m_CameraRectY = float.Parse((rect ["y"]).ToString ());
			ci.m_CameraRectW = float.Parse((rect ["w"]).ToString ());
			ci.m_CameraRectH = float.Parse((rect ["h"]).ToString ());

			// "isLockY" of "0" turns the lock off and any other value turns it on;
			// "customDistance" is read only when present.
			if (cameraCurr.Contains ("isLockY")) ci.m_IsLockYAxis = (cameraCurr ["isLockY"].ToString ().CompareTo ("0") == 0 ? false : true);
			if (cameraCurr.Contains ("customDistance")) float.TryParse((cameraCurr ["customDistance"]).ToString (), out ci.m_customDistance);

            string strotherInfo = VExtend.JGetString(cameraCurr, "otherInfo");
            if (!string.IsNullOrEmpty(strotherInfo))
            {
                ci.otherConf = VExtend.ToJsonData(strotherInfo);
            }

			cameraDic.Add(ci.m_id,ci);
		}
		if (callback != null) {
			callback ();
		}

	}

	/// <summary>
	/// 解析模型标签
	/// </summary>
	/// <param name="js">Json数据.</param>
	/// <param name="callback">Callback.</param>
	private void ResolverLabelForSports(JsonData js, Action callback= null)
	{
		labelDic.Clear ();
		int count = js.Count;

		Debug.LogError ("count--" + count);
		// With no label groups the label button is hidden.
		if( count <= 0 )
		{
			cknowledgePointWindowSports.HideLableBtn();
		}
		for (int i = 0; i < count; i++) {
			JsonData labelModel = js[i];
			string name = labelModel["name"].ToString ();
			JsonData labels = labelModel["label"];
			int labelNum = labels.Count;
			
			List<CKModelLabelInfo> listInfo = new List<CKModelLabelInfo>();
			
			for(int j = 0; j < labelNum;j++)
			{
				JsonData ItemLabel = labels[j];

				CKModelLabelInfo ckLabelInfo = new CKModelLabelInfo();
				ckLabelInfo.m_ModelLabelID = int.Parse(ItemLabel["id"].ToString());
				JsonData callLabelInfo = ItemLabel ["info"];
				int num = callLabelInfo.Count;
				for (int infoNum = 0; infoNum < num; infoNum++) {
					JsonData ItemInfo = callLabelInfo [infoNum];
					ModelLabelInfo tempInfo = new ModelLabelInfo ();
					tempInfo.m_EventID = int.Parse (ItemInfo ["enventid"].ToString ());
					tempInfo.m_LabelSize = JsonToVector2 (ItemInfo ["size"]);
					tempInfo.m_HeightRot = JsonToVector3 (ItemInfo ["heightrot"]);
					tempInfo.m_LengthRot = JsonToVector3 (ItemInfo ["lengthrot"]);
					tempInfo.m_LabelRot = JsonToVector3 (ItemInfo ["labelrot"]);
					tempInfo.m_fLength = float.Parse (ItemInfo ["length"].ToString ());
					tempInfo.m_fHeigh = float.Parse (ItemInfo ["height"].ToString ());
					tempInfo.m_nCameraID = int.Parse (ItemInfo ["cameraid"].ToString ());
					tempInfo.m_TargetID = int.Parse (ItemInfo ["targetid"].ToString ());
					tempInfo.m_TargetPath = ItemInfo ["targetparth"].ToString ();
					tempInfo.m_strLabel = ItemInfo ["labelname"].ToString ();
					tempInfo.m_strLabelContent = ItemInfo ["labelcontent"].ToString ();

					// Within one label, the first info per event id is kept.
					if (!ckLabelInfo.m_ModelLabelsMap.ContainsKey(tempInfo.m_EventID))
						ckLabelInfo.m_ModelLabelsMap.Add (tempInfo.m_EventID, tempInfo);
				}

				listInfo.Add(ckLabelInfo);
				// A repeated label id makes Dictionary.Add throw, here and in the registry below.
				labelDic.Add(ckLabelInfo.m_ModelLabelID,ckLabelInfo);
			}

			for (int j = 0; j < listInfo.Count; j++) {
				GameObject obj = Resources.Load ("K/ModelLabelSports") as GameObject;
				if (obj == null) {
					// When the label prefab cannot be loaded, the whole method returns, so
					// remaining groups are not read and the callback never runs.
					return;
				}
				GameObject addLab = UIHelper.AddUIChild (obj, m_KUIManager.m_UIParent);
				addLab.name = addLab.name + listInfo[j].m_ModelLabelID;
				CKModelLabel ckModelLabel = addLab.GetComponent<CKModelLabel> ();
				ckModelLabel.InitModelLabel (listInfo [j]);
				ckModelLabel.OcResponse (true);
				CKEventManager.instance.NotifyKListener(0);
				StartCoroutine(_Hide(ckModelLabel.gameObject));
				m_KUIManager.m_UITargets.Add (addLab);
				m_KnowledgeTargrts.Add (listInfo[j].m_ModelLabelID, addLab);
			}

		}

		if (callback != null) {
			callback();
		}
	}

	/// <summary>
	/// Deactivates the object after 0.6 seconds of scaled game time.
	/// </summary>
	IEnumerator _Hide(GameObject go)
	{
		yield return new WaitForSeconds(0.6f);
		go.SetActive(false);
	}

	/// <summary>
	/// 解析音效
	/// </summary>
	/// <param name="js">Json数据.</param>
	/// <param name="callback">Callback.</param>
	private void ResolverAudioForSports(JsonData js, Action callback = null)
	{
		int count = js.Count;
		audioDic.Clear ();
		audioId = cknowledgePointWindowSports.GetAllAudioId();
		if (audioId == -1) {
			audioId = cknowledgePointWindowSports.GetDecoAudioId();
		}

		for(int i = 0;i<count;i++)
		{
			JsonData jsAudio = js[i];
			CKAudioInfo ai = new CKAudioInfo();
			ai.path = jsAudio["path"].ToString();
			int.TryParse(jsAudio["id"].ToString(),out ai.m_id);
			// "auto" must be numeric; "0" marks automatic play and any other number marks manual.
			ai.m_isAuto = int.Parse(jsAudio["auto"].ToString()) == 0;
			JsonData jsClips = jsAudio["clips"];
			int jsclipscount = jsClips.Count;
			for(int j = 0;j<jsclipscount;j++)
			{
				JsonData clip = jsClips[j];
				int key;
				int.TryParse(clip["key"].ToString(),out key);
				string val = clip["val"].ToString();
				if(!ai.m_AudioClips.ContainsKey(ai.m_id))
				{
					ai.m_AudioClips.Add(ai.m_id,val);
				}
			}
			// A repeated audio id makes Dictionary.Add throw.
			audioDic.Add(ai.m_id, ai);

			m_CKAudioManager.CreateAudioSoureForSports(ai, audioId, delegate(GameObject target) {
				if(!m_KnowledgeTargrts.ContainsKey(ai.m_id))
				{
					m_KnowledgeTargrts.Add (ai.m_id, target);
				}
			});
		}
		if (callback != null) {
			callback();
		}
	}

	/// <summary>
	/// 音频对象是否自动播放
	/// </summary>
	/// <returns><c>true</c>, 自动播放, <c>false</c> 不自动播放.</returns>
	/// <param name="id">Identifier.</param>
	public bool GetIsAutoPlay(int id)
	{
		if (audioDic != null
			&& audioDic.ContainsKey (id) && audioDic [id].m_isAuto) {
			return true;		
		}
		return false;
	}

	/// <summary>
	/// 设置所有动画状态
	/// </summary>
	/// <param name="cameraId">Camera identifier.</param>
	public void SetAllAnimState(int cameraId)
	{
		foreach (GameObject go in m_KUIManager.m_UITargets) {
			go.SetActive(false);
		}

		if(m_KnowledgeTargrts.ContainsKey(cameraId))
		{
			// Shown through the camera's own switch, as the event maps show one, so that the
			// loading screen (waiting for event 112) learns the lesson camera is up.
			m_KnowledgeTargrts[cameraId].GetComponent<CKCamera>().OcResponse(true);
			InitCameraPos(cameraId);
		}
		foreach (CKCameraInfo ci in cameraDic.Values) {
			if(ci.m_id != cameraId && m_KnowledgeTargrts.ContainsKey(ci.m_id)){
				m_KnowledgeTargrts[ci.m_id].SetActive(false);}
		}

	}

	/// <summary>
	/// 隐藏标签
	/// </summary>
	public void HideLabel()
	{
		foreach (GameObject go in m_KUIManager.m_UITargets) {
			go.SetActive(false);
		}
	}

	/// <summary>
	/// 设置分解动画状态
	/// </summary>
	/// <param name="decoData">Deco data.</param>
	public void SetDecoAnimState(DecomposeAnimData decoData, int cameraIndex, bool isReset = false)
	{
		if (decoData.cameraIdList != null && decoData.cameraIdList.Count > 0) {
			int camerNum = decoData.cameraIdList.Count;
			int index = cameraIndex % camerNum;
			if (decoData.cameraIdList.Count > index)
			{
				if(m_KnowledgeTargrts.ContainsKey(decoData.cameraIdList[index]))
				{
					m_KnowledgeTargrts[decoData.cameraIdList[index]].GetComponent<CKCamera>().OcResponse(true);
					// The chosen camera's pose is reset only on request; otherwise it keeps its
					// current position.
					if (isReset) {
						InitCameraPos (decoData.cameraIdList [index]);
					}
				}
				foreach (CKCameraInfo ci in cameraDic.Values) {
					if(ci.m_id != decoData.cameraIdList[index] && m_KnowledgeTargrts.ContainsKey(ci.m_id)){
						m_KnowledgeTargrts[ci.m_id].SetActive(false);}
				}
			}
			foreach(GameObject go in m_KUIManager.m_UITargets){
				go.SetActive(false);}
			// After all UI targets are hidden, each listed label is shown and its id raised as an
			// event; every listed id must be registered, since the indexer throws for unknown
			// keys.
			if(decoData.labelList != null && decoData.labelList.Count > 0)
			{
				int lableNum = decoData.labelList.Count;
				for(int i = 0; i < lableNum; i++)
				{
					m_KnowledgeTargrts[decoData.labelList[i]].SetActive(true);
					CKEventManager.instance.NotifyKListener(decoData.labelList[i]);}
			}
		}
	}

	/// <summary>
	/// 相机归位
	/// </summary>
	/// <param name="cameraId">Camera identifier.</param>
	public void InitCameraPos(int cameraId)
	{
		foreach (CKCameraInfo ci in cameraDic.Values) {
			if(ci.m_id == cameraId && m_KnowledgeTargrts.ContainsKey(ci.m_id)){


				// Rig names are tried in a fixed order; followBia_ changes only when the "Bip001"
				// fallback is the one found, otherwise the last stored offset is used.
				GameObject modelAction = GameObject.Find("boy_Bip001");

				if (modelAction == null)
				modelAction = GameObject.Find("T0001_M0005_Bip001");

				Vector3 heightbias = Vector3.zero;
				if(null == modelAction){
					modelAction = GameObject.Find("Bip001");
					if(null != modelAction){
						GameObject go = modelAction;
						modelAction = modelAction.transform.parent.gameObject;
						if(null != modelAction){
							heightbias = go.transform.position - modelAction.transform.position;
							followBia_ = heightbias;
						}
					}
				}


				// Only cameras with a CameraControl are touched.
				if(m_KnowledgeTargrts[ci.m_id].GetComponent<CameraControl>()!= null)
				{
					// This placement is used only when a rig was found above. The world placement
					// is then replaced by the configured local pose two lines below.
					if(null != modelAction)
						m_KnowledgeTargrts[ci.m_id].transform.position = modelAction.transform.position + followBia_ - m_KnowledgeTargrts[ci.m_id].transform.forward*1;
					m_KnowledgeTargrts[ci.m_id].GetComponent<CameraControl>().ResetControl();
					m_KnowledgeTargrts[ci.m_id].transform.localRotation = Quaternion.Euler(ci.m_DefaultRotation);
					m_KnowledgeTargrts[ci.m_id].transform.localPosition = ci.m_DefaultPosition;
					if(m_KnowledgeTargrts[ci.m_id].GetComponent<FovControl>() != null){
						m_KnowledgeTargrts[ci.m_id].GetComponent<FovControl>().DoResetAndFOV();
					}
				}
			}
		}
	}

	/// <summary>
	/// 序列化相关方法
	/// </summary>
	/// <returns>The vector2 for sports.</returns>
	/// <param name="data">Data.</param>
	private Vector2 JsonToVector2ForSports( JsonData data)
	{
		if( data == null){

			return Vector2.zero;
		}
		Vector2 vector2 = new Vector2();
		float.TryParse(data.TryParse("x") , out vector2.x);
		float.TryParse(data.TryParse("y") , out vector2.y);
		return vector2;
	}

	/// <summary>
	/// 设置音效
	/// </summary>
	/// <param name="audioTargetId">Audio target identifier.</param>
	public void SetAudioForSports(int audioTargetId)
	{
		if (!CUserInfoManager.instance.IsOpenVoice)
		    return;
		GameObject targetObject = null;
		if( m_KnowledgeTargrts.TryGetValue(audioTargetId,out targetObject ))
		{
			targetObject.SetActive(true);
			AudioSource audioSource = targetObject.GetComponent<AudioSource>();
			if(audioSource != null){
				audioSource.enabled = true;
				audioSource.Play();
				Debug.Log("m_KnowledgeTargrts[audioId].GetComponent<AudioSource>().Play();");}
		}

		foreach (CKAudioInfo ai in audioDic.Values) {
			if(ai.m_id != audioTargetId){
				GameObject goOther = null;
				if(m_KnowledgeTargrts.TryGetValue(ai.m_id,out goOther) ) {
					goOther.GetComponent<AudioSource> ().enabled = false;
					goOther.SetActive (false);
				}
			}
		}
	}

	/// <summary>
	/// Like SetAudioForSports, but either seeks to time in seconds and plays, or pauses the target;
	/// every other sports audio object is disabled and deactivated either way.
	/// </summary>
	public void SetAudioForSportsBrocast(int audioTargetId, bool isPlay, float time)
	{
		if (!CUserInfoManager.instance.IsOpenVoice)
			return;
		GameObject targetObject = null;
		if( m_KnowledgeTargrts.TryGetValue(audioTargetId,out targetObject ))
		{
			targetObject.SetActive(true);
			AudioSource audioSource = targetObject.GetComponent<AudioSource>();
			if(audioSource != null){
				audioSource.enabled = true;
				if(isPlay){
					audioSource.time = time;
					audioSource.Play();
				Debug.Log("m_KnowledgeTargrts[audioId].GetComponent<AudioSource>().Play(); "+time);
				}else{
					audioSource.Pause();
					Debug.Log("m_KnowledgeTargrts[audioId].GetComponent<AudioSource>().Stop();");
				}
			}
		}

		foreach (CKAudioInfo ai in audioDic.Values) {
			if(ai.m_id != audioTargetId){
				GameObject goOther = null;
				if(m_KnowledgeTargrts.TryGetValue(ai.m_id,out goOther) ) {
					goOther.GetComponent<AudioSource> ().enabled = false;
					goOther.SetActive (false);
				}
			}
		}
	}


	#endregion

	/// <summary>
	/// 知识点是否是跳过特殊班级之一
	/// </summary>
	/// <returns><c>true</c>, if skip section was ised, <c>false</c> otherwise.</returns>
	/// <param name="sectionId">Section identifier.</param>
	public bool IsSkipSection(int sectionId)
	{
		bool isSkip = false;
		for (int i = 0; i < arrSkipSections.Length; i++) {
			if (arrSkipSections [i] == sectionId) {
				isSkip = true;
				break;
			}
		}
		return isSkip;
	}

	/// <summary>
	/// 知识点是否是跳过特殊知识点之一
	/// </summary>
	/// <returns><c>true</c> if this instance is skip lesson the specified lessonId; otherwise, <c>false</c>.</returns>
	/// <param name="lessonId">Lesson identifier.</param>
	public bool IsSkipLesson(int lessonId)
	{
		// True when the id is in arrSkipLessons.
		bool isSkip = false;
		for (int i = 0; i < arrSkipLessons.Length; i++) {
			if (arrSkipLessons [i] == lessonId) {
				isSkip = true;
				break;
			}
		}
		return isSkip;
	}


	/// <summary>
	/// 知识点是否是跳过知识点之一
	/// </summary>
	/// <returns><c>true</c> if this instance is skip knowledge the specified knowledgeInfo; otherwise, <c>false</c>.</returns>
	/// <param name="knowledgeInfo">Knowledge info.</param>
	public bool IsSkipKnowledge(CKnowledgeInfo knowledgeInfo)
	{
		return (knowledgeInfo.m_isComplexLevel != 0 );
	}


	#region 物理 相关

	/// <summary>
	/// 物理特殊k点完成之后打开默认事件
	/// </summary>
	/// <returns>The for physics.</returns>
	public IEnumerator WaitForCreatInitForPhysics()
	{
		yield return wofPhysics;
		PhysicsKnowledgeManager.instance.ChangeEventForPhysics(0);
		PhysicsKnowledgeManager.instance.ChangeEventForPhysics(1);
	}

	/// <summary>
	/// 物理知识管理初始化
	/// </summary>
	public void InitKnowledgeManagerForPhysics(JsonData data)
	{
		// Old objects are cleared before the physics manager is created or reused and the physics
		// data read.
		ClearKnowledgeTarget ();
		// The physics manager is made for the first physics lesson and kept for later ones.
		if (PhysicsKnowledgeManager.instance == null)
		{
			InitPhysicsKnowledgeManager ();
		}
		LoadPhysicsJson(data);
	}


	/// <summary>
	/// 初始化物理知识管理模块
	/// </summary>
	private void InitPhysicsKnowledgeManager()
	{
		// Places the physics manager on a new child of this GameObject, links it back to this
		// manager, and subscribes its event handler, so each raised event reaches both it and
		// ChangeEvent.
		GameObject physiscsGo = new GameObject();

		PhysicsKnowledgeManager pkm = UIHelper.AddUIChild (physiscsGo, this.gameObject).AddComponent<PhysicsKnowledgeManager> ();
		pkm.SetKnowledgeManager (this);
		CKEventManager.instance.AddKEvent (pkm.ChangeEventForPhysics);
	}


	/// <summary>
	/// 物理特殊知识点
	/// </summary>
	/// <param name="json">Json.</param>
	public void LoadPhysicsJson(JsonData json)
	{
		// Most sections are read by the physics manager, which registers what it creates through
		// SavePhysicsGameObject; click info and close events still use this class's resolvers.
		OpenTargets.Clear ();
		CloseTargets.Clear ();
		m_KnowledgeTargrts.Clear ();

		JsonData ckbase = json["Base"];

		ResolverPanelsListInfo (ckbase);

		PhysicsKnowledgeManager.instance.LoadPhysicsKnowledgeJson (ckbase, SavePhysicsGameObject); // 初始化物理K点数据

		PhysicsKnowledgeManager.instance.ResolverCameraForPhysics (ckbase ["camerainfo"], SavePhysicsGameObject);
		//图片
  		PhysicsKnowledgeManager.instance.ResolverImageForPhysics (ckbase ["imageinfo"], SavePhysicsGameObject);
		//影片
		PhysicsKnowledgeManager.instance.ResolverVideoForPhysics (ckbase ["videoinfo"], SavePhysicsGameObject);
		//文字
		PhysicsKnowledgeManager.instance.ResolverTextForPhysics (ckbase ["textinfo"], SavePhysicsGameObject);
		//按钮
		PhysicsKnowledgeManager.instance.ResolverButtonForPhysics (ckbase ["buttoninfo"], SavePhysicsGameObject);
		//模型
		PhysicsKnowledgeManager.instance.ResolverModelForPhysics (ckbase ["modelinfo"], SavePhysicsGameObject);
		PhysicsKnowledgeManager.instance.ResolverAudioForPhysics (ckbase ["audioinfo"], SavePhysicsGameObject);
		//模型交互信息
		ResolverClickInfo (ckbase ["clickinfo"]);
		//開啟事件資料
		PhysicsKnowledgeManager.instance.ResolverOpenStateForPhysics (ckbase ["openeventstate"]);
		//關閉事件資料
		ResolverCloseState (ckbase ["closeeventstate"]);
	}

	/// <summary>
	/// 存储物理的物体对象
	/// </summary>
	/// <param name="id">Identifier.</param>
	/// <param name="obj">Object.</param>
	private void SavePhysicsGameObject(int id , GameObject obj)
	{
		if(!m_KnowledgeTargrts.ContainsKey(id))
		{
			m_KnowledgeTargrts.Add (id, obj);
		}else
		{
			Debug.LogError("SavePhysicsGameObject is Error id ==> "+ id);
		}
	}

	#endregion

	/// <summary>
	/// 获取所有的k点集合
	/// </summary>
	public Dictionary<int,GameObject> GetKnowledgeTargetDic()
	{
		return m_KnowledgeTargrts;
	}

	#region 科普

    /// <summary>
    /// 解析科普模型信息
    /// </summary>
    /// <param name="model">Model.</param>
    /// <param name="callback">Callback.</param>
    private void ResolverScienceModel(JsonData model, Action callback = null)
    {
        // Load units are reported as in ReportModelLoadUnits. Each entry can carry one clip as
        // "key" and "val". The callback runs once the number of finished models reaches the entry
        // count, whatever order they finish in; with no entries it never runs.
        int num_model = model.Count;
        if (num_model > 0)
        {
            Singleton<EventMgr>.GetInst().EventTrigger(GameEvent.CON_UPDATEKNOWBASEDONE, num_model);
        }
        else
        {
            Singleton<EventMgr>.GetInst().EventTrigger(GameEvent.CON_UPDATEKNOWBASEDONE, 1);

            Singleton<EventMgr>.GetInst().EventTrigger(GameEvent.CON_UPDATEKNOWSUBOK);
        }

        int createCount = 0;

        for (int i = 0; i < num_model; i++)
        {
            JsonData ModelCurr = model[i];

            CKModelInfo mi = new CKModelInfo();
            mi.m_DefaultPosition = CStringExt.JsonToVector3(ModelCurr["pos"]);
            mi.m_DefaultRotation = CStringExt.JsonToVector3(ModelCurr["rot"]);
            mi.m_DefaultScale = CStringExt.JsonToVector3(ModelCurr["scale"]);
            int.TryParse((ModelCurr["id"].ToString()), out mi.m_id);
            if (((ModelCurr.TryParse("key")).ToString().Length > 0)&& (ModelCurr.TryParse("val")).ToString().Length > 0)
            {
                int key = int.Parse((ModelCurr["key"]).ToString());               
                string val = (ModelCurr["val"]).ToString();
                mi.m_ModelAnimationClips.Add(key, val);
            }
            mi.m_ModelUrl = Singleton<PostMgr>.GetInst().GetPlatformModelUrl(ModelCurr, "url");
            mi.m_ABName = (ModelCurr["name"]).ToString();
			mi.m_strVersion = CUserInfoManager.instance.m_CurrKnowledgeVersion;

            m_KnowledgeModelManager.CreateScienceModel(mi, delegate(GameObject target)
            {
                if (!m_KnowledgeTargrts.ContainsKey(mi.m_id))
                {
                    m_KnowledgeTargrts.Add(mi.m_id, target);
                }

                ++createCount;

                // Example: with 3 models, the callback runs when the third completion arrives.
                if (createCount >= num_model)
                {
                    if (callback != null)
                    {
                        callback();
                    }
                }
            });



        }
    }

    /// <summary>
    ///解析错误模型容器内容
    /// </summary>
    /// <param name="modelcontainer">Model container.</param>
    /// <param name="callback">Callback.</param>
    private void ResolverScienceModelContainer(JsonData modelcontainer, Action callback = null)
    {
        int _length = modelcontainer.Count;
        if (_length > 0)
        {
            List<CKModelContainerInfo> _infosList = new List<CKModelContainerInfo>();
            List<int> _containeridList = new List<int>();
            for (int i = 0; i < _length; i++)
            {
                // "containerid" must be numeric; int.Parse throws otherwise.
                int container = int.Parse((modelcontainer[i]).TryParse("containerid"));
                if (!_containeridList.Contains(container))
                {
                    _containeridList.Add(container);
                    CKModelContainerInfo _info = new CKModelContainerInfo();
                    _info.m_containerId = container;
                    _infosList.Add(_info);
                }
            }

            int _divideCount = _infosList.Count;
            for (int i = 0; i < _length; i++)
            {
                JsonData Curr = modelcontainer[i];
                int container = int.Parse(Curr.TryParse("containerid"));

                for (int _divide = 0; _divide < _divideCount; _divide++)
                {
                    if (container == _infosList[_divide].m_containerId)
                    {
                        int _model = int.Parse(Curr.TryParse("modelid"));
                        if (!_infosList[_divide].m_modelDic.ContainsKey(_model))
                        {
                            CKModelInfo _modelInfo = new CKModelInfo();
                            _modelInfo.m_id = _model;
                            _modelInfo.m_DefaultScale = CStringExt.JsonToVector3(Curr["modelscale"]);
                            int _eventid;
                            // "eventid" is optional; when it does not parse, the model info keeps
                            // its default event id.
                            if (int.TryParse(Curr.TryParse("eventid"), out _eventid))
                            {
                                _modelInfo.m_EventId = _eventid;
                            }
                            _infosList[_divide].m_modelDic.Add(_model, _modelInfo);
                        }
                    }
                }

            }

            // One container UI per container id is created from a fixed prefab path and
            // registered, keeping the first object per id.
            string path = "K/ModelContainer";
            for (int i = 0; i < _divideCount; i++)
            {
                GameObject container = m_KUIManager.CreateModelContainer(path, _infosList[i]);

                if (!m_KnowledgeTargrts.ContainsKey(_infosList[i].m_containerId))
                {
                    m_KnowledgeTargrts.Add(_infosList[i].m_containerId, container);
                }
            }
        }
        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    ///解析拖动模型容器内容
    /// </summary>
    /// <param name="modelDragcontainer">Model drag container.</param>
    /// <param name="callback">Callback.</param>
    private void ResolverSicenModeDragContainer(JsonData modelDragcontainer, Action callback = null)
    {
        int _length = modelDragcontainer.Count;
        if (_length > 0)
        {
            List<CKModelDragContainerInfo> _infosList = new List<CKModelDragContainerInfo>();
            List<int> _containeridList = new List<int>();
            for (int i = 0; i < _length; i++)
            {
                int container;
                int.TryParse((modelDragcontainer[i]).TryParse("containerid"), out container);
                if (!_containeridList.Contains(container))
                {
                    _containeridList.Add(container);
                    CKModelDragContainerInfo _info = new CKModelDragContainerInfo();
                    _info.m_containerId = container;
                    _infosList.Add(_info);
                }
            }

            int _divideCount = _infosList.Count;
            for (int i = 0; i < _length; i++)
            {
                JsonData Curr = modelDragcontainer[i];
                int container;
                int.TryParse(Curr.TryParse("containerid"), out container);

                for (int _divide = 0; _divide < _divideCount; _divide++)
                {
                    if (container == _infosList[_divide].m_containerId)
                    {
                        // "modelid" must be numeric; int.Parse throws otherwise.
                        int _model = int.Parse(Curr.TryParse("modelid"));
                        if (!_infosList[_divide].m_infoDic.ContainsKey(_model))
                        {
                            CKModelDragContainerSubInfo _subInfo = new CKModelDragContainerSubInfo();
                            CKModelInfo _modelInfo = new CKModelInfo();
                            _modelInfo.m_id = _model;
                            _modelInfo.m_DefaultPosition = CStringExt.JsonToVector3(Curr["modelpos"]);
                            _modelInfo.m_DefaultScale = CStringExt.JsonToVector3(Curr["modelscale"]);
                            _modelInfo.m_MeshName = Curr.TryParse("meshname");
                            int _eventid;
                            if (int.TryParse(Curr.TryParse("eventid"), out _eventid))
                            {
                                _modelInfo.m_EventId = _eventid;
                            }

                            CKUIBase _targetInfo = new CKUIBase();
                            _targetInfo.m_id = _model;
                            _targetInfo.m_UIsizeDelta = CStringExt.JsonToVector2(Curr["imgsize"]);
                            _targetInfo.m_UIPos = CStringExt.JsonToVector2(Curr["imgpos"]);

                            int _dragTypeId;
                            // An unparsable move type becomes 0 before the cast to the enum.
                            int.TryParse(Curr.TryParse("movetype"), out _dragTypeId);
                            _subInfo.m_MoveType = (eModelDragMoveType)_dragTypeId;
                            _subInfo.m_ModelInfo = _modelInfo;
                            _subInfo.m_TargetInfo = _targetInfo;

                            _infosList[_divide].m_infoDic.Add(_model, _subInfo);
                        }
                    }
                }

            }

            string path = "K/ModelDragContainer";
            for (int i = 0; i < _divideCount; i++)
            {
                GameObject _container = m_KUIManager.CreateModelDragContainer(path, _infosList[i]);

                if (!m_KnowledgeTargrts.ContainsKey(_infosList[i].m_containerId))
                {
                    m_KnowledgeTargrts.Add(_infosList[i].m_containerId, _container);
                }
            }
        }
        if (callback != null)
        {
            callback();
        }
    }
    #endregion

    /// <summary>
    /// 加载中招体育
    /// </summary>
    /// <param name="json">Json.</param>
    public void LoadMidSportJson(JsonData json)
    {
        OpenTargets.Clear();
        CloseTargets.Clear();
        m_KnowledgeTargrts.Clear();
        ClearKnowledgeTarget();
        JsonData ckbase = json["Base"];
        //开启事件资料
        ResolverOpenState(ckbase["openeventstate"]);
        //关闭事件资料
        ResolverCloseState(ckbase["closeeventstate"]);
        //音效资料
        ResolverAudio(ckbase["audioinfo"]);
        if (MidExaSportMgr.Inst == null) {
            // The mid-exam manager is added to this GameObject when it is missing, then used
            // through Inst.
            this.gameObject.AddComponent<MidExaSportMgr>();
        }
        MidExaSportMgr.Inst.LoadJson(ckbase, SaveGameObject,
            ()=> {
                if (ckbase.Contains("science_model_info"))
                {
                    ResolverSportModel(ckbase["science_model_info"], ckbase["camerainfo"]);
                }
            });

    }

    /// <summary>
    /// /解析摄像机信息
    /// </summary>
    /// <param name="js">Json数据.</param>
    /// <param name="callback">Callback.</param>
    private void ResolverMidSportCamera(JsonData js, Action callback = null)
    {
        int count = js.Count;
        for (int i = 0; i < count; i++)
        {

            JsonData cameraCurr = js[i];        
            CKCameraInfo ci = new CKCameraInfo();
            

            ci.m_DefaultPosition = JsonToVector3(cameraCurr["pos"]);
            ci.m_DefaultRotation = JsonToVector3(cameraCurr["rot"]);
            ci.m_DefaultScale = JsonToVector3(cameraCurr["scale"]);
            ci.m_CenterPos = JsonToVector3(cameraCurr["centerpos"]);
            ci.m_id = int.Parse(cameraCurr["id"].ToString());
            ci.m_CamerPostURL = (cameraCurr["url"]).ToString();
            ci.m_CamerPostName = (cameraCurr["name"]).ToString();
            ci.path = (cameraCurr["path"]).ToString();
            JsonData rect = cameraCurr["rect"];
            ci.m_CameraRectX = float.Parse((rect["x"]).ToString());
            ci.m_CameraRectY = float.Parse((rect["y"]).ToString());
            ci.m_CameraRectW = float.Parse((rect["w"]).ToString());
            ci.m_CameraRectH = float.Parse((rect["h"]).ToString());

            if (cameraCurr.Contains("isLockY")) ci.m_IsLockYAxis = (cameraCurr["isLockY"].ToString().CompareTo("0") == 0 ? false : true);
            if (cameraCurr.Contains("customDistance")) float.TryParse((cameraCurr["customDistance"]).ToString(), out ci.m_customDistance);

            if (ci.m_customDistance == 0) ci.m_customDistance = 3;

            string strotherInfo = VExtend.JGetString(cameraCurr, "otherInfo");
            if (!string.IsNullOrEmpty(strotherInfo))
            {
                ci.otherConf = VExtend.ToJsonData(strotherInfo);
            }

            m_CKCameraManager.InitCKCamera(ci, delegate(GameObject target)
            {
                if (!m_KnowledgeTargrts.ContainsKey(ci.m_id))
                {
                    target.name = ci.m_id.ToString();
                    m_KnowledgeTargrts.Add(ci.m_id, target);
                }
            }, true);
        }
        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// Entries sharing an id are merged into one model: the first builds it, later ones add clips,
    /// poses and loop counts. Models are created after all entries are read, and cameras are built
    /// once the last model has loaded.
    /// </summary>
    private void ResolverSportModel(JsonData model,JsonData cameraJson)
    {        

        int num_model = model.Count;
        int loadCount = 0;

        Dictionary<int, CKModelInfo> DicModelInfo = new Dictionary<int, CKModelInfo>();

        for (int i = 0; i < num_model; i++)
        {
            JsonData ModelCurr = model[i];
            int tempId;
            int.TryParse((ModelCurr["id"].ToString()),out tempId);

            // Example: entries id 7 key 1 "run", then id 7 key 2 "jump" with loops 2, give one
            // model 7 with clips {1: run, 2: jump}, a pose for each key, and a loop count of 2 for
            // "jump".
            if (DicModelInfo.ContainsKey(tempId))
            {
                CK3DBASE tmp_3DBASE = new CK3DBASE();
                tmp_3DBASE.m_DefaultPosition = CStringExt.JsonToVector3(ModelCurr["pos"]);
                tmp_3DBASE.m_DefaultRotation = CStringExt.JsonToVector3(ModelCurr["rot"]);
                tmp_3DBASE.m_DefaultScale = CStringExt.JsonToVector3(ModelCurr["scale"]);

                if (((ModelCurr.TryParse("key")).ToString().Length > 0)&& (ModelCurr.TryParse("val")).ToString().Length > 0)
                {
                    int key = int.Parse((ModelCurr["key"]).ToString());
                    string val = (ModelCurr["val"]).ToString();
                    DicModelInfo[tempId].m_ModelAnimationClips.Add(key, val);
                    // A repeated key within one model makes Dictionary.Add throw.
                    DicModelInfo[tempId].m_Dic3DBASEMap.Add(key, tmp_3DBASE);
                }

                //新增动画自动播放时循环播放次数  
                if (((ModelCurr.TryParse("loops")).ToString().Length > 0) && (ModelCurr.TryParse("val")).ToString().Length > 0)
                {
                    string val = (ModelCurr["val"]).ToString();
                    int loopNum = int.Parse((ModelCurr["loops"]).ToString());
                    DicModelInfo[tempId].m_ModelAnimLoopNums.Add(val, loopNum);
                }

            }
            else
            {
                CKModelInfo mi = new CKModelInfo();
                CK3DBASE tmp_3DBASE = new CK3DBASE();
                // The first entry's pose serves both as the model's default pose and as the pose
                // for its own key.
                mi.m_DefaultPosition = tmp_3DBASE.m_DefaultPosition = CStringExt.JsonToVector3(ModelCurr["pos"]);
                mi.m_DefaultRotation = tmp_3DBASE.m_DefaultRotation = CStringExt.JsonToVector3(ModelCurr["rot"]);
                mi.m_DefaultScale = tmp_3DBASE.m_DefaultScale = CStringExt.JsonToVector3(ModelCurr["scale"]);
                int.TryParse(((ModelCurr["id"].ToString())), out mi.m_id);

                if (((ModelCurr.TryParse("key")).ToString().Length > 0)
                    && (ModelCurr.TryParse("val")).ToString().Length > 0)
                {
                    int key = int.Parse((ModelCurr["key"]).ToString());
                    string val = (ModelCurr["val"]).ToString();
                    mi.m_ModelAnimationClips.Add (key, val);
					mi.m_Dic3DBASEMap.Add(key, tmp_3DBASE);
                }

                //新增动画自动播放时循环播放次数  
                if (((ModelCurr.TryParse("loops")).ToString().Length > 0) 
                    && (ModelCurr.TryParse("val")).ToString().Length > 0)
                {
                    string val = (ModelCurr["val"]).ToString();
                    int loopNum = int.Parse((ModelCurr["loops"]).ToString());
					mi.m_ModelAnimLoopNums.Add (val, loopNum);
                }

                mi.m_ModelUrl = Singleton<PostMgr>.GetInst().GetPlatformModelUrl(ModelCurr, "url");
                mi.m_ABName = (ModelCurr["name"]).ToString();
                mi.m_strVersion = CUserInfoManager.instance.m_CurrKnowledgeVersion;
                DicModelInfo.Add(tempId,mi);
                loadCount++;

            }
        }

        // Load units count distinct model ids; with none, one unit is announced and completed at
        // once. In that case no model is created and the cameras are never built.
        if (loadCount > 0)
        {
            Singleton<EventMgr>.GetInst().EventTrigger(GameEvent.CON_UPDATEKNOWBASEDONE, loadCount);
        }
        else
        {
            Singleton<EventMgr>.GetInst().EventTrigger(GameEvent.CON_UPDATEKNOWBASEDONE, 1);
            Singleton<EventMgr>.GetInst().EventTrigger(GameEvent.CON_UPDATEKNOWSUBOK);
        }

        int createCount = 0;

        foreach (CKModelInfo mi in DicModelInfo.Values)
        {

            m_KnowledgeModelManager.CreateScienceModel(mi, delegate (GameObject target)
            {
                if (!m_KnowledgeTargrts.ContainsKey(mi.m_id))
                {
                    m_KnowledgeTargrts.Add(mi.m_id, target);
                }

                ++createCount;

                // Cameras are built once, when the count of finished models reaches the number of
                // distinct ids.
                if (createCount >= loadCount)
                {
                    ResolverMidSportCamera(cameraJson);
                    
                }
            });
        }
    }

    /// <summary>
    /// Like LoadChemistryJson but without the panel list or the voice switch, and it builds the
    /// special chemistry panel when all four panel sections are present.
    /// </summary>
    public void LoadSpecialChemistryJson(JsonData json)
    {
        OpenTargets.Clear();
        CloseTargets.Clear();
        m_KnowledgeTargrts.Clear();

        JsonData ckbase = json["Base"];


        ResolverCamera(ckbase["camerainfo"]);
        //文字资讯
        ResolverText(ckbase["textinfo"]);
        //图片资讯
        ResolverImage(ckbase["imageinfo"]);
        //按钮资讯
        ResolverButton(ckbase["buttoninfo"]);
        //音效资讯
        ResolverAudio(ckbase["audioinfo"]);
        //模型交互信息
        ResolverClickInfo(ckbase["clickinfo"]);
        //影片资讯
        ResolverVideo(ckbase["videoinfo"]);
        //開啟事件資料
        ResolverOpenState(ckbase["openeventstate"]);
        //關閉事件資料
        ResolverCloseState(ckbase["closeeventstate"]);

        // 化学k点，由于已经存在没有模型变换
        ChemistryKnowledgeManager.instance.LoadChemistryKnowledgeJson(ckbase, SaveGameObject, () =>
        {
            //模型資訊
            ResolverModel(ckbase["modelinfo"]);

        });

        // The panel is built right after the chemistry manager is asked to load, without waiting
        // for the models that its callback resolves.
        if (ckbase.Contains("chemistry_guide_panel")
            && ckbase.Contains("chemistry_experiment_panel")
            && ckbase.Contains("chemistry_summary_panel")
            && ckbase.Contains("chemistry_discuss_panel"))
        {
            ResolverSpecialChemistryPanel(ckbase["chemistry_guide_panel"], ckbase["chemistry_experiment_panel"], ckbase["chemistry_summary_panel"], ckbase["chemistry_discuss_panel"]);
        }
    }

    /// <summary>
    /// 解析专用化学面板相关资料
    /// </summary>
    private void ResolverSpecialChemistryPanel(JsonData guideJson, JsonData stepJson, JsonData summaryJson, JsonData discussJson, Action callback = null)
    {
        //引导面板数据解析
        int _guideLength = guideJson.Count;
        if (_guideLength > 0)
        {
            JsonData _guideCurr = guideJson[0];
            // Called through the static instance, which is this object whenever the
            // single-instance rule in Start holds.
            instance.ResetAllKnowledgeTargrts();

            //打开第一个k点
            CKEventManager.instance.NotifyKListener(0);
            Singleton<EventMgr>.GetInst().EventTrigger(GameEvent.UI_SPECIAL_CHE_PANEL , true);
            // 特殊化学面板
            int _cheLength = stepJson.Count;
            if (_cheLength > 0)
            {
                List<CKSpecialChemistryInfo> _panelListInfo = new List<CKSpecialChemistryInfo>();
                for (int i = 0; i < _cheLength; i++)
                {
                    CKSpecialChemistryInfo _panelInfo = new CKSpecialChemistryInfo();
                    JsonData _stepCurr = stepJson[i];

                    _panelInfo.m_panelId = _stepCurr.TryParse("id");
                    // "button_id" must be numeric; int.Parse throws otherwise, and the number is
                    // cast straight to the button type.
                    _panelInfo.m_btnType = (eSpecialCheBtnType)int.Parse(_stepCurr.TryParse("button_id"));
                    _panelInfo.m_btnName = _stepCurr.TryParse("button_name");
                    _panelInfo.m_content = _stepCurr.TryParse("content");

                    _panelListInfo.Add(_panelInfo);
                }

                if(summaryJson.Count > 0)
                {
                    // Only the first summary entry's image is used.
                    string summaryUrl = summaryJson[0].TryParse("img_url");

                    int _discussLength = discussJson.Count;
                    if (_discussLength > 0)
                    {
                        CKSpecialChemistryDiscussInfo _disInfo = new CKSpecialChemistryDiscussInfo();

                        for (int i = 0; i < _discussLength; i++)
                        {
                            JsonData _disCurr = discussJson[i];
                            // A "is_qeustion" value of "1" files the content as a question; any
                            // other value files it as an answer.
                            bool question = _disCurr.TryParse("is_qeustion").CompareTo("1") == 0;
                            string content = _disCurr.TryParse("content");
                            if (question)
                            {
                                _disInfo.m_question.Add(content);
                            }
                            else
                            {
                                _disInfo.m_answer.Add(content);
                            }
                        }

                        string _path = "K/SpecialChemistryManager";
                        GameObject _go = m_KUIManager.CreateSpecialChemistryPanel(_path , _guideCurr ,
                                                                                    _panelListInfo , summaryUrl , _disInfo);
                        // The panel is registered under the first step's id, which must be
                        // numeric; when that id is already taken, the panel is not registered.
                        if (_go != null && !m_KnowledgeTargrts.ContainsKey(int.Parse(_panelListInfo[0].m_panelId)))
                        {
                            m_KnowledgeTargrts.Add(int.Parse(_panelListInfo[0].m_panelId), _go);
                        }
                    }
                }
            }
        }
        
        if (callback != null) {
            callback();
        }
    }
}
