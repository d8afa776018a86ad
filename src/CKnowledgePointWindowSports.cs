/*
 * Drives the Animation on a 3D model for a sports knowledge-point window in three modes: PlayMode
 * plays the whole routine with a scrub slider, DecoMode plays numbered decomposition steps chosen
 * by dots, and SpecialMode cycles the steps with previous and next buttons. Callers hand over the
 * model with SetCurTarget, fill the whole-routine and step data with the SetAll/SetDecompose
 * setters, and then call InitUIForSports to pick a mode. Update moves the slider to match the clip
 * and holds the last frame when a clip ends. Steps replay through InvokeRepeating of DecoAnimEnd.
 * For the three broadcast routines, audio is seeked to the animation time, or to a step's start
 * taken from the frame tables.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 知识点界面3D动画控制
/// </summary>
public class CKnowledgePointWindowSports : MonoBehaviour
{
	/// <summary>
	/// Model set by SetCurTarget; the Animation is searched for in its children, and most handlers
	/// do nothing while it is null.
	/// </summary>
	private GameObject targetModelObj;

	/// <summary>
	/// Found in InitUIForSports; every clip, speed and time change in this class goes through it.
	/// </summary>
	private Animation anim;

	public Text blackboardText;

	public Button resetBtn;

	public Button decoStartBtn;
	public Button decoEndBtn;

	public Button hideBtn;
	public Button showBtn;
	public Slider slider;
	public GameObject decoSlider;
	public GameObject decoDotRes;
	public Image decoFillImg;

	public Button playBtn;
	public Button pauseBtn;
	public Button clockBtn;
	public Button soundBtn;
	public Button specialPreBtn;
	public Button specialNextBtn;
	public RectTransform decoSliderTrans;
	/// <summary>
	/// SetBlackBoard moves the text back to this position each time it replaces the content.
	/// </summary>
	private Vector3 textInitPos = new Vector3(155.7f, 94.35f, 0);
	/// <summary>
	/// One entry per step, in the order SetDecomposeAnimDataForSports was called; curAnimIndex,
	/// specialIndex and the dot names all index into it.
	/// </summary>
	private List<DecomposeAnimData> decomposeAnimDataList = new List<DecomposeAnimData>();
	private AllAnimData allAnimData;
	/// <summary>
	/// Dots built by InitDecoDots; their count is the denominator of the fill scale in DotClick.
	/// </summary>
	private List<GameObject> dotsList = new List<GameObject>();
	/// <summary>
	/// Starts at None, so Update does nothing until InitUIForSports chooses a mode.
	/// </summary>
	private SportStates curState = SportStates.None;

	private int curDecoIndex;
	/// <summary>
	/// Stays true until PlayBtnClick; ChangeAudioType_Global reads it to turn audio off again while
	/// paused.
	/// </summary>
	private bool pause_ = true;

	public GameObject MaskGO;
	public GameObject goBg;
	bool goBgIsActived = false;

	bool goNavWidgetIsActived = false;

	bool isOpenVoice = false;

	private int curAnimIndex;
	/// <summary>
	/// Number of DecoAnimEnd calls made in the current step, passed to SetDecoAnimState as the
	/// camera index.
	/// </summary>
	private int curCamIndex;
	/// <summary>
	/// Repeats left for the current step, copied from loopNum; -1 means no limit.
	/// </summary>
	private int maxAnimCount;
	/// <summary>
	/// When this is 1, DecoAnimEnd uses CrossFade instead of Play.
	/// </summary>
	private int isCrossFade;
	/// <summary>
	/// DOTween scale tween on the step fill; it is killed before a new one starts so two tweens
	/// never drive the same scale.
	/// </summary>
	private Tweener scaleTween;
	/// <summary>
	/// Set when Pause is pressed mid-step in SpecialMode, so the next Play only restores the speed
	/// instead of restarting the step.
	/// </summary>
	private bool isPauseDeco;

	public enum EBroadcastSport
	{
		None = -1,
		DiJiuTao,       //的九討.mp3
		FangFeiLiXiang, //放飞理想.mp3
		WuDongQingChun, //舞动青春.mp3
	}
	/// <summary>
	/// IsBroadcastSport matches the user's routine name against these three entries.
	/// </summary>
	string[] brocastSprotNameArray_ = new string[] {
		"wdqc",//舞动青春.mp3
        "fflx",//放飞理想.mp3
        "djt",//的九讨.mp3
    };

	/// <summary>
	/// Each table holds ten start frames, one per step. A step's start is entry divided by total,
	/// times the whole clip length. Example: c100Clip[2] = 1029 and 1029 / 8103 ≈ 0.127, so a 60 s
	/// clip gives ≈ 7.6 s.
	/// </summary>
	float c000TotalFrame = 7528;
	float[] c000Clip = new float[] { 0, 600, 1195, 2007, 3007, 3811, 4795, 5687, 6779, 7231 };
	float c100TotalFrame = 8103;
	float[] c100Clip = new float[] { 0, 600, 1029, 1853, 2713, 3613, 4507, 5425, 6326, 7130 };
	float c200TotalFrame = 8029;
	float[] c200Clip = new float[] { 0, 600, 1061, 1932, 2782, 3653, 4543, 5393, 6268, 7080 };


	/// <summary>
	/// The mask is hidden each time the window is enabled, not only on the first enable.
	/// </summary>
	private void OnEnable()
	{
		MaskGO.SetActive(false);
	}

	private void Awake()
	{
		if (decomposeAnimDataList != null && decomposeAnimDataList.Count > 0)
		{
			decomposeAnimDataList.Clear();
		}
		// Read once here; goNavWidgetIsActived is never set in this class, so listeners are added
		// only when goBg is active at Awake.
		goBgIsActived = goBg.activeSelf;
		if (goBgIsActived || goNavWidgetIsActived)
		{
			Singleton<EventMgr>.GetInst().AddEventListener<bool>(EventID.SWITCH_BACKGROUND, ShowQABg);
			Singleton<EventMgr>.GetInst().AddEventListener(EventID.AUDIO_ISOPEN_SETTING_GLOBAL, ChangeAudioType_Global);
		}
	}

	/// <summary>
	/// Uses the same condition as Awake so that removals match the listeners that were actually
	/// added.
	/// </summary>
	private void OnDestroy()
	{
		if (goBgIsActived || goNavWidgetIsActived)
		{
			Singleton<EventMgr>.GetInst().RemoveEventListener<bool>(EventID.SWITCH_BACKGROUND, ShowQABg);
			Singleton<EventMgr>.GetInst().RemoveEventListener(EventID.AUDIO_ISOPEN_SETTING_GLOBAL, ChangeAudioType_Global);
		}
	}

	/// <summary>
	/// Has an effect only if the background was active at Awake.
	/// </summary>
	private void ShowQABg(bool b)
	{
		if (goBgIsActived)
		{
			goBg.SetActive(b);
		}
	}

	/// <summary>
	/// Play and Pause are bound with UIEventListener onPointerDown, so they react on press rather
	/// than on click.
	/// </summary>
	private void Start()
	{
		resetBtn.onClick.AddListener(delegate ()
		{
			RestBtnClick();
		});
		decoStartBtn.onClick.AddListener(delegate ()
		{
			DecoStartBtnClick();
		});
		decoEndBtn.onClick.AddListener(delegate ()
		{
			DecoEndBtnClick();
		});

		hideBtn.onClick.AddListener(delegate ()
		{
			CKnowledgeManager.instance.HideLabel();
			hideBtn.gameObject.SetActive(false);
			showBtn.gameObject.SetActive(true);
		});
		// Calls RestBtnClick first so the camera and label state for the current mode is applied
		// again before the buttons swap.
		showBtn.onClick.AddListener(delegate ()
		{
			RestBtnClick();
			hideBtn.gameObject.SetActive(true);
			showBtn.gameObject.SetActive(false);
		});
		specialPreBtn.onClick.AddListener(delegate ()
		{
			SpecialPreBtnClick();
		});
		specialNextBtn.onClick.AddListener(delegate ()
		{
			SpecialNextBtnClick();
		});
		UIEventListener.Bind(playBtn.gameObject).onPointerDown += PlayBtnClick;
		UIEventListener.Bind(pauseBtn.gameObject).onPointerDown += PauseBtnClick;
		soundBtn.onClick.AddListener(delegate ()
		{
			SoundBtnClick();
		});
	}

	void AddKnowleageWindow()
	{
		// Loads the prefab from Resources and makes it a child of this window.
		GameObject go = Instantiate(Resources.Load("UI/KnowleageWindow") as GameObject, transform) as GameObject;
		go.name = "KnowleageWindow";

	}

	private void Update()
	{
		if (curState == SportStates.PlayMode)
		{
			if (allAnimData != null)
			{
				if (anim != null && anim.IsPlaying(allAnimData.allAnim))
				{

					AnimationState animState = anim[allAnimData.allAnim];

					// In spite of its name this value is in seconds; dividing by the length gives
					// the slider fraction. Example: 15 s into a 60 s clip gives 0.25.
					float normalizeTime = animState.time;
					slider.value = normalizeTime / animState.length;
				}


				if (anim != null && !anim.IsPlaying(allAnimData.allAnim))
				{
					// r stays true unless voice is on and the audio manager is not quiet; only
					// then is the end handled here.
					bool r = true;
					bool isQiute = CKnowledgeManager.instance.m_CKAudioManager.Quiet;
					if (CUserInfoManager.instance.IsOpenVoice && !isQiute)
					{
						r = false;
					}
					// Speed 0 with time set to the length holds the last frame, then audio is
					// reset to 0 and the Play button shown, so the next Play rewinds.
					if (slider.value >= 0.99f && r)
					{
						anim[allAnimData.allAnim].speed = 0;
						anim[allAnimData.allAnim].time = anim[allAnimData.allAnim].length;
						anim.Play();
						CKnowledgeManager.instance.m_CKAudioManager.ChangeAduioType(false);
						CKnowledgeManager.instance.m_CKAudioManager.ChangeAudioTime(0, false);
						pauseBtn.gameObject.SetActive(false);
						playBtn.gameObject.SetActive(true);
					}

				}
			}

		}
		else if (curState == SportStates.SpecialMode)
		{
			if (decomposeAnimDataList != null && decomposeAnimDataList.Count > 0)
			{
				if (curAnimIndex < decomposeAnimDataList.Count)
				{
					DecomposeAnimData decomposeAnimData = decomposeAnimDataList[curAnimIndex];
					AnimationState animState = anim[decomposeAnimData.animName];
					if (anim != null && anim.IsPlaying(decomposeAnimData.animName))
					{

						float normalizeTime = animState.time;

						slider.value = normalizeTime / animState.length;
					}

					if (anim != null && !anim.IsPlaying(decomposeAnimData.animName))
					{
						bool r = true;
						bool isQiute = CKnowledgeManager.instance.m_CKAudioManager.Quiet;
						if (CUserInfoManager.instance.IsOpenVoice && !isQiute)
						{
							r = false;
						}
						if (slider.value >= 0.99f && r)
						{
							animState.speed = 0;
							animState.time = animState.length;
							anim.Play();
							// Resetting the camera index makes the next DecoAnimEnd start the
							// step's camera sequence from the first entry.
							curCamIndex = 0;
							pauseBtn.gameObject.SetActive(false);
							playBtn.gameObject.SetActive(true);
						}
					}
				}
			}
		}
		else if (curState == SportStates.DecoMode)
		{
			if (IsBroadcastSport() == true)
			{
				if (decomposeAnimDataList != null && decomposeAnimDataList.Count > 0)
				{
					if (curAnimIndex < decomposeAnimDataList.Count)
					{
						// The flag is set by DecoAnimEnd; when the step's clip then stops, audio
						// is stopped for indices 0 to 8, while index 9, the last table entry, lets
						// it run.
						if (brocastSprotDecoPlaying)
						{
							if (anim != null && !anim.IsPlaying(decomposeAnimDataList[curAnimIndex].animName))
							{
								brocastSprotDecoPlaying = false;
								if (curAnimIndex < c000Clip.Length - 1)
								{
									BroadcastSprottAudioStop();
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// A value of 1 selects SpecialMode; any other value selects PlayMode. SetCurTarget must come
	/// first, since the special branch reads targetModelObj without a null check.
	/// </summary>
	public void InitUIForSports(int isSpecial)
	{
		if (isSpecial == 1)
		{
			curState = SportStates.SpecialMode;
			InitSpecialUI();
			curAnimIndex = 0;
			anim = targetModelObj.transform.GetComponentInChildren<Animation>();
			if (decomposeAnimDataList != null && decomposeAnimDataList.Count > 0)
			{
				// Step 0 is loaded, then set to speed 0 and time 0 before Play, so its first frame
				// shows without advancing.
				SetDecoAnim(0);
				specialIndex = 0;
				maxAnimCount = decomposeAnimDataList[0].loopNum;
				isCrossFade = decomposeAnimDataList[0].isFade;
				CKnowledgeManager.instance.SetDecoAnimState(decomposeAnimDataList[curAnimIndex], 0, false);
				anim.clip = anim.GetClip(decomposeAnimDataList[curAnimIndex].animName);
				anim[decomposeAnimDataList[curAnimIndex].animName].speed = 0;
				anim[decomposeAnimDataList[curAnimIndex].animName].time = 0;
				anim.Play();
				blackboardText.text = "<color=#FFFFFF00>----</color>" + decomposeAnimDataList[curAnimIndex].textStr;
				blackboardText.transform.localPosition = textInitPos;
				SetBlackBoard(decomposeAnimDataList[curAnimIndex].textStr);
			}
		}
		else
		{
			curState = SportStates.PlayMode;
			InitNormalUI();
			if (allAnimData != null)
			{
				CKnowledgeManager.instance.SetAllAnimState(allAnimData.allCameraId);
				SetBlackBoard(allAnimData.allTextStr);

			}
			// The whole clip is looked up by name; a missing clip logs an error and shows a tip to
			// clear the local cache, otherwise it is frozen at frame 0.
			if (targetModelObj != null && targetModelObj.transform.GetComponentInChildren<Animation>() != null)
			{
				anim = targetModelObj.transform.GetComponentInChildren<Animation>();
				anim.clip = anim.GetClip(allAnimData.allAnim);
				if (anim.clip != null)
				{
					anim[allAnimData.allAnim].speed = 0f;
					anim[allAnimData.allAnim].time = 0;
					anim.Play();
				}
				else
				{
					Debug.LogError("动画名称异常：" + allAnimData.allAnim);
					MonoSingleton<CommonTips>.GetInst().ShowTips("资源异常，\n请前往设置清除本地缓存，\n再重试", true);
				}
			}
			// The decompose button appears only when steps exist.
			if (decomposeAnimDataList == null || decomposeAnimDataList.Count == 0)
			{
				decoStartBtn.gameObject.SetActive(false);
				decoEndBtn.gameObject.SetActive(false);
			}
			else
			{
				decoStartBtn.gameObject.SetActive(true);
				decoEndBtn.gameObject.SetActive(false);
			}
		}

	}

	public void SetCurTarget(GameObject obj)
	{
		targetModelObj = obj;
	}

	public void SetAllNameDataForSports(string animName, string allTextStr, int allAudioId, int allCameraId, float allAnimSpeed)
	{
		// Replaces any earlier whole-routine data rather than merging with it.
		allAnimData = new AllAnimData();
		allAnimData.allAnim = animName;
		allAnimData.allTextStr = allTextStr;
		allAnimData.allAudioId = allAudioId;
		allAnimData.allCameraId = allCameraId;
		allAnimData.allAnimSpeed = allAnimSpeed;

	}

	public void SetDecomposeAnimDataForSports(string animName, int isFade, int loopNum, List<int> cameraList, List<int> labelList, string textStr, int audioId, float animSpeed)
	{
		DecomposeAnimData decomposeAnimData = new DecomposeAnimData();
		decomposeAnimData.animName = animName;
		decomposeAnimData.isFade = isFade;
		decomposeAnimData.loopNum = loopNum;
		decomposeAnimData.cameraIdList = cameraList;
		decomposeAnimData.labelList = labelList;
		decomposeAnimData.textStr = textStr;
		decomposeAnimData.audioId = audioId;
		decomposeAnimData.animSpeed = animSpeed;
		// Appends without checking for duplicates, so reloading needs
		// ClearDecomposeAnimDataForSports first or the steps repeat.
		decomposeAnimDataList.Add(decomposeAnimData);

		if (IsBroadcastSport() == true)
		{
			brocastSprotDecoPlaying = false;
		}
	}

	public void ClearDecomposeAnimDataForSports()
	{
		if (decomposeAnimDataList != null && decomposeAnimDataList.Count > 0)
		{
			decomposeAnimDataList.Clear();
		}
	}

	public void ClearAllAnimDataForSports()
	{
		if (allAnimData != null)
		{
			allAnimData = null;
		}
	}

	/// <summary>
	/// Applies the camera and label state again for the current mode: the whole routine uses
	/// allCameraId, and a step uses its data with the current curCamIndex and a true flag.
	/// </summary>
	public void RestBtnClick()
	{
		if (targetModelObj != null)
		{
			if (curState == SportStates.PlayMode)
			{
				if (allAnimData != null)
				{
					CKnowledgeManager.instance.SetAllAnimState(allAnimData.allCameraId);
				}
			}
			else if (curState == SportStates.DecoMode)
			{
				if (decomposeAnimDataList != null && decomposeAnimDataList.Count > 0)
				{
					CKnowledgeManager.instance.SetDecoAnimState(decomposeAnimDataList[curAnimIndex], curCamIndex, true);
				}
			}
			else if (curState == SportStates.SpecialMode)
			{
				if (decomposeAnimDataList != null && decomposeAnimDataList.Count > 0)
				{
					CKnowledgeManager.instance.SetDecoAnimState(decomposeAnimDataList[curAnimIndex], curCamIndex, true);
				}
			}
		}
	}

	public string GetAnimationClipName()
	{
		// Returns the first playing state in enumeration order, or an empty string when none is
		// playing.
		foreach (AnimationState state in anim)
		{
			if (anim.IsPlaying(state.name))
			{
				return state.name;
			}
		}
		return "";
	}
	void PauseAudioOnDrag()
	{
		BroadcastSprottAudioStop();
	}

	/// <summary>
	/// Plays the routine's audio from the animation's time; it is paused first, so a source that is
	/// still playing is moved, not restarted.
	/// </summary>
	void ResumeAudioOnDrag()
	{
		PauseAudioOnDrag();
		BroadcastSprottAudioPlay(anim[allAnimData.allAnim].time);
	}

	/// <summary>
	/// Keeps audio in step with the animation frame while the handle is dragged.
	/// </summary>
	void SetAudioTimeOnDrag()
	{
		CKnowledgeManager.instance.m_CKAudioManager.ChangeAudioTime_RealTime(anim[allAnimData.allAnim].time);
	}

	public void SliderClick()
	{
		if (anim != null && targetModelObj != null)
		{
			if (curState == SportStates.PlayMode)
			{
				// Seeks to length × slider value and resumes at the routine speed. Example: an 80
				// s clip at 0.5 seeks to 40 s. Audio is stopped, and broadcast routines restart it
				// at the same time.
				anim[allAnimData.allAnim].speed = 0;
				anim[allAnimData.allAnim].time = anim[allAnimData.allAnim].length * slider.value;

				anim[allAnimData.allAnim].speed = allAnimData.allAnimSpeed;
				anim.Play();

				PauseAudioOnDrag();

				if (IsBroadcastSport() == true)
				{
					BroadcastSprottAudioPlay(anim[allAnimData.allAnim].length * slider.value);
				}
			}
		}
	}

	public void SliderClickUp()
	{
		if (anim != null && targetModelObj != null)
		{
			if (curState == SportStates.PlayMode)
			{
				anim[allAnimData.allAnim].speed = 0;
				anim[allAnimData.allAnim].time = anim[allAnimData.allAnim].length * slider.value;

				anim[allAnimData.allAnim].speed = allAnimData.allAnimSpeed;
				anim.Play();
				// The animation resumes and the Pause button shows; ResumeAudioOnDrag restarts
				// audio from the animation's current time.
				pauseBtn.gameObject.SetActive(true);
				clockBtn.gameObject.SetActive(false);
				playBtn.gameObject.SetActive(false);
				ResumeAudioOnDrag();
			}
		}
	}
	/// <summary>
	/// Camera action type saved by SliderStartDrag, set to 0 during the drag and put back by
	/// SliderDragEnd, so SliderStartDrag must come first.
	/// </summary>
	int ckCameraActionType;
	public void SliderStartDrag()
	{
		ckCameraActionType = CKnowledgeManager.instance.ckCameraActionType;
	}
	public void SliderDrag()
	{

		CKnowledgeManager.instance.ckCameraActionType = 0;

		if (anim != null && targetModelObj != null)
		{
			if (curState == SportStates.PlayMode)
			{
				// Speed 0 keeps the frame tied to the handle, without letting it advance between
				// drag events.
				anim[allAnimData.allAnim].speed = 0;
				anim[allAnimData.allAnim].time = anim[allAnimData.allAnim].length * slider.value;

				SetAudioTimeOnDrag();
			}
		}
	}

	public void SliderDragEnd()
	{
		CKnowledgeManager.instance.ckCameraActionType = ckCameraActionType;
		// If Pause was showing, the buttons flip to Play.
		if (pauseBtn.gameObject.activeSelf)
		{
			playBtn.gameObject.SetActive(true);
			pauseBtn.gameObject.SetActive(false);
			clockBtn.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// 拆解开始 
	/// </summary>
	public void DecoStartBtnClick()
	{
		// The mode switches before the guard, so it is DecoMode even when there are no steps; the
		// clock button replaces Play and Pause.
		curState = SportStates.DecoMode;
		playBtn.gameObject.SetActive(false);
		pauseBtn.gameObject.SetActive(false);
		clockBtn.gameObject.SetActive(true);

		if (targetModelObj != null && anim != null && decomposeAnimDataList != null && decomposeAnimDataList.Count > 0)
		{
			decoStartBtn.gameObject.SetActive(false);
			decoEndBtn.gameObject.SetActive(true);
			slider.gameObject.SetActive(false);
			decoSlider.SetActive(true);

			InitDecoDots(decomposeAnimDataList.Count);
			// Non-broadcast routines start step 0's audio here when voice is on; broadcast
			// routines get theirs from InitDecoDots.
			if (!IsBroadcastSport() == true && CUserInfoManager.instance.IsOpenVoice)
				CKnowledgeManager.instance.SetAudioForSports(decomposeAnimDataList[0].audioId);
		}
	}
	/// <summary>
	///拆解退出
	/// </summary>
	public void DecoEndBtnClick()
	{
		curState = SportStates.PlayMode;
		clockBtn.gameObject.SetActive(false);
		playBtn.gameObject.SetActive(true);
		pauseBtn.gameObject.SetActive(false);
		if (targetModelObj != null && anim != null && curState == SportStates.PlayMode && allAnimData.allAnim != "")
		{
			decoStartBtn.gameObject.SetActive(true);
			decoEndBtn.gameObject.SetActive(false);
			slider.gameObject.SetActive(true);
			decoSlider.gameObject.SetActive(false);

			// Play runs before time and speed are set, but the final state is time 0, speed 0,
			// which holds the first frame.
			anim.clip = anim.GetClip(allAnimData.allAnim);
			anim.Play();
			anim[allAnimData.allAnim].time = 0;
			anim[allAnimData.allAnim].speed = 0;
			// Stops the step loop so DecoAnimEnd cannot switch the clip back.
			CancelInvoke("DecoAnimEnd");
			CKnowledgeManager.instance.SetAllAnimState(allAnimData.allCameraId);
			// Auto-play is decided from the current step's audio id, but the audio played is the
			// whole routine's.
			if (CKnowledgeManager.instance.GetIsAutoPlay(decomposeAnimDataList[curAnimIndex].audioId))
			{
				CKnowledgeManager.instance.SetAudioForSports(allAnimData.allAudioId);
			}
			SetBlackBoard(allAnimData.allTextStr);
		}

		if (IsBroadcastSport() == true)
		{
			brocastSprotDecoPlaying = false;
			BroadcastSprottAudioStop();
		}
	}

	/// <summary>
	/// 播放进度条点
	/// </summary>
	/// <param name="count"></param>
	public void InitDecoDots(int count)
	{
		float width = decoFillImg.GetComponent<RectTransform>().sizeDelta.x;
		float len = width / count;

		// Dots from an earlier session are destroyed so none pile up.
		if (dotsList != null && dotsList.Count > 0)
		{
			foreach (GameObject go in dotsList)
			{
				Destroy(go);
			}
			dotsList.Clear();
		}
		for (int i = 0; i < count; i++)
		{
			GameObject dot = Instantiate(decoDotRes, Vector3.zero, Quaternion.identity);
			dot.transform.parent = decoSlider.transform;
			dot.transform.localPosition = new Vector3(-width / 2 + len * i, 0, 0);
			dot.transform.localScale = Vector3.one;
			// The object name holds the zero-based index that DotClick parses back; the label
			// shows index + 1.
			dot.name = i.ToString();
			if (dot.GetComponentInChildren<Text>() != null)
			{
				dot.GetComponentInChildren<Text>().text = (i + 1).ToString();
			}
			dot.SetActive(true);
			if (dot.GetComponent<Button>() != null)
			{
				dot.GetComponent<Button>().onClick.AddListener(delegate ()
				{
					// Selects the step, then SoundBtnClick plays its audio.
					DotClick(dot);
					SoundBtnClick();
				});
			}
			dotsList.Add(dot);

		}

		if (scaleTween != null)
		{
			scaleTween.Kill(false);
		}

		// The fill starts empty; a temporary object named "0" stands in for a dot to start step 0
		// and is destroyed right after.
		decoSliderTrans.localScale = new Vector3(0, 1, 1);
		GameObject firstDot = new GameObject();
		firstDot.name = 0.ToString();

		DotClick(firstDot);
		Destroy(firstDot);
		if (IsBroadcastSport() == true)
		{
			BroadcastSprottDecoAudioPlay(0);
		}

	}

	/// <summary>
	/// A name that fails to parse gives index 0. The running loop and clip are stopped before the
	/// step is switched. DecoAnimEnd is then scheduled 0.01 s later, and after that every clip
	/// length + 0.3 s.
	/// </summary>
	public void DotClick(GameObject obj)
	{
		brocastSprotDecoPlaying = false;
		hideBtn.gameObject.SetActive(true);
		showBtn.gameObject.SetActive(false);
		CancelInvoke("DecoAnimEnd");
		anim.Stop();
		int tempIndex = 0;
		int.TryParse(obj.name, out tempIndex);
		curAnimIndex = tempIndex;
		curCamIndex = 0;
		// For an index past the list, curAnimIndex is still changed, but nothing is scheduled.
		if (decomposeAnimDataList.Count > tempIndex)
		{
			maxAnimCount = decomposeAnimDataList[tempIndex].loopNum;
			isCrossFade = decomposeAnimDataList[tempIndex].isFade;

			anim.clip = anim.GetClip(decomposeAnimDataList[curAnimIndex].animName);
			float len = anim.clip.length;
			if (!IsBroadcastSport() == true && CKnowledgeManager.instance.GetIsAutoPlay(decomposeAnimDataList[curAnimIndex].audioId))
			{
				CKnowledgeManager.instance.SetAudioForSports(decomposeAnimDataList[curAnimIndex].audioId);
			}

			InvokeRepeating("DecoAnimEnd", 0.01f, len + 0.3f);
			SetBlackBoard(decomposeAnimDataList[curAnimIndex].textStr);
			if (tempIndex < dotsList.Count)
			{
				scaleTween.Kill(false);

				// The fill grows from index/count to (index+1)/count over the clip length.
				// Example: 5 dots at index 2 grow from 0.4 to 0.6.
				float current = ((float)tempIndex / dotsList.Count);
				decoSliderTrans.localScale = new Vector3(current, 1, 1);
				float next = ((float)tempIndex + 1) / dotsList.Count;
				scaleTween = decoSliderTrans.DOScale(new Vector3(next, 1, 1), len);
			}
		}

	}

	/// <summary>
	/// Gives the step's start in seconds on the whole clip, the same value
	/// BroadcastSprottDecoAudioPlay uses; an unknown routine gives 0. deco must be below 10.
	/// </summary>
	private float DecoAnimTime(int deco)
	{
		float p = 0;
		switch (GetBroadcastSportType(CUserInfoManager.instance.m_BroadcastSportName))
		{
			case EBroadcastSport.DiJiuTao:
				p = c000Clip[deco] / c000TotalFrame;
				break;
			case EBroadcastSport.FangFeiLiXiang:
				p = c100Clip[deco] / c100TotalFrame;
				break;
			case EBroadcastSport.WuDongQingChun:
				p = c200Clip[deco] / c200TotalFrame;
				break;
		}

		return anim[allAnimData.allAnim].length * p;
	}

	/// <summary>
	/// The step start plus the time inside the step clip, divided by the main audio length, gives a
	/// fraction. Example: (10 + 3) / 80 = 0.1625.
	/// </summary>
	private float DecoAnimProgress
	{
		get
		{
			float deco = DecoAnimTime(curAnimIndex);
			AnimationState animState = anim[decomposeAnimDataList[curAnimIndex].animName];
			return (deco + animState.time) / CKnowledgeManager.instance.m_CKAudioManager.MainAudio.clip.length;
		}
	}

	private float AnimProgress
	{
		get
		{
			return slider.value;
		}
	}

	public bool IsPlayingDecoAnim
	{
		get
		{
			// The bounds check keeps a stale index from throwing.
			if (curState == SportStates.DecoMode && curAnimIndex >= 0 && curAnimIndex < decomposeAnimDataList.Count)
			{
				string animName = decomposeAnimDataList[curAnimIndex].animName;
				return anim.IsPlaying(animName);
			}
			else
			{
				return false;
			}
		}
	}

	public bool IsPlayAllAnim
	{
		get
		{
			// Throws if anim or allAnimData is null while in PlayMode.
			return curState == SportStates.PlayMode && anim.IsPlaying(allAnimData.allAnim);
		}
	}

	/// <summary>
	/// On the global audio toggle with voice on, broadcast audio is synced to what is playing: the
	/// whole clip in seconds, a step as a fraction. A progress of 0 skips the seek, and a paused
	/// window turns audio off again.
	/// </summary>
	private void ChangeAudioType_Global()
	{
		if (CUserInfoManager.instance.IsOpenVoice)
		{
			if (IsPlayAllAnim)
			{
				if (IsBroadcastSport() == true)
				{
					float progress = AnimProgress;
					if (progress > 0)
					{
						CKnowledgeManager.instance.m_CKAudioManager.ChangeAudioTime_RealTime(anim[allAnimData.allAnim].length * progress, false);
					}
				}
			}
			else
			{
				if (IsPlayingDecoAnim)
				{
					if (IsBroadcastSport() == true)
					{
						float progress = DecoAnimProgress;
						if (progress > 0)
						{
							CKnowledgeManager.instance.m_CKAudioManager.ChangeAudioTime(progress, false);
						}
					}
				}
			}
			if (pause_)
			{
				CKnowledgeManager.instance.m_CKAudioManager.ChangeAduioType(false);
			}
		}
	}

	/// <summary>
	/// Each repeat applies the step speed, replays the step, applies its camera state at
	/// curCamIndex and moves that index on.
	/// </summary>
	public void DecoAnimEnd()
	{
		anim[decomposeAnimDataList[curAnimIndex].animName].speed = decomposeAnimDataList[curAnimIndex].animSpeed;
		if (isCrossFade == 1)
		{
			anim.CrossFade(decomposeAnimDataList[curAnimIndex].animName);
		}
		else
		{
			anim.Play();
		}
		CKnowledgeManager.instance.SetDecoAnimState(decomposeAnimDataList[curAnimIndex], curCamIndex, false);
		curCamIndex++;
		// loopNum counts down calls: 3 allows three calls and then cancels, 0 cancels after the
		// first call, and -1 never cancels.
		if (maxAnimCount != -1)
		{
			maxAnimCount -= 1;
			if (maxAnimCount <= 0)
			{
				CancelInvoke("DecoAnimEnd");
			}
		}
		// Lets the DecoMode branch of Update notice when this step's clip stops.
		brocastSprotDecoPlaying = true;
	}

	private void InitSpecialUI()
	{
		specialPreBtn.gameObject.SetActive(true);
		specialNextBtn.gameObject.SetActive(true);
		resetBtn.gameObject.SetActive(true);
		decoStartBtn.gameObject.SetActive(false);
		decoEndBtn.gameObject.SetActive(false);
		slider.gameObject.SetActive(true);
		decoSlider.SetActive(false);
		playBtn.gameObject.SetActive(true);
		pauseBtn.gameObject.SetActive(false);
		clockBtn.gameObject.SetActive(false);
	}

	/// <summary>
	/// Branches on curState, so the caller sets the state before calling.
	/// </summary>
	private void InitNormalUI()
	{
		specialPreBtn.gameObject.SetActive(false);
		specialNextBtn.gameObject.SetActive(false);
		if (curState == SportStates.PlayMode)
		{
			resetBtn.gameObject.SetActive(true);
			decoStartBtn.gameObject.SetActive(true);
			decoEndBtn.gameObject.SetActive(false);
			slider.gameObject.SetActive(true);
			decoSlider.SetActive(false);
		}
		else if (curState == SportStates.DecoMode)
		{
			resetBtn.gameObject.SetActive(true);
			decoStartBtn.gameObject.SetActive(false);
			decoEndBtn.gameObject.SetActive(true);
			slider.gameObject.SetActive(false);
			decoSlider.SetActive(true);
		}
		playBtn.gameObject.SetActive(true);
		pauseBtn.gameObject.SetActive(false);
		clockBtn.gameObject.SetActive(false);
	}

	/// <summary>
	/// Sets the step's clip, speed and time without playing it.
	/// </summary>
	private void SetDecoAnim(int index)
	{
		if (decomposeAnimDataList != null && decomposeAnimDataList.Count > 0 && anim != null)
		{
			anim.clip = anim.GetClip(decomposeAnimDataList[index].animName);
			anim[decomposeAnimDataList[index].animName].speed = decomposeAnimDataList[index].animSpeed;
			anim[decomposeAnimDataList[index].animName].time = 0;
		}
	}

	/// <summary>
	/// Step shown in SpecialMode; it wraps in both directions.
	/// </summary>
	int specialIndex = 0;

	public void SpecialPreBtnClick()
	{
		// With 4 steps, going back from 0 wraps to 3.
		specialIndex--;
		if (specialIndex < 0)
		{
			specialIndex = decomposeAnimDataList.Count - 1;
		}
		SetSpecialNext(specialIndex);
	}

	public void SpecialNextBtnClick()
	{
		specialIndex++;
		if (specialIndex >= decomposeAnimDataList.Count)
		{
			specialIndex = 0;
		}
		SetSpecialNext(specialIndex);
	}

	/// <summary>
	/// Loads the step frozen at frame 0 with the slider at 0 and clears isPauseDeco, so the next
	/// Play restarts it through PlaySpecialNext.
	/// </summary>
	private void SetSpecialNext(int index)
	{
		curAnimIndex = index;
		curCamIndex = 0;
		isPauseDeco = false;
		if (decomposeAnimDataList.Count > index)
		{
			maxAnimCount = decomposeAnimDataList[index].loopNum;
			isCrossFade = decomposeAnimDataList[index].isFade;
			if (CKnowledgeManager.instance.GetIsAutoPlay(decomposeAnimDataList[curAnimIndex].audioId))
			{
				CKnowledgeManager.instance.SetAudioForSports(decomposeAnimDataList[curAnimIndex].audioId);
			}
			SetBlackBoard(decomposeAnimDataList[curAnimIndex].textStr);
		}
		CancelInvoke("DecoAnimEnd");
		anim.Stop();
		anim.clip = anim.GetClip(decomposeAnimDataList[curAnimIndex].animName);
		anim[decomposeAnimDataList[curAnimIndex].animName].speed = 0;
		anim[decomposeAnimDataList[curAnimIndex].animName].time = 0;

		anim.Play();
		pauseBtn.gameObject.SetActive(false);
		playBtn.gameObject.SetActive(true);
		slider.value = 0;
		Debug.Log("slider.value = 0;");
	}

	/// <summary>
	/// Playback actually starts at the first DecoAnimEnd, 0.01 s after scheduling.
	/// </summary>
	private void PlaySpecialNext()
	{
		CancelInvoke("DecoAnimEnd");
		anim.Stop();
		anim.clip = anim.GetClip(decomposeAnimDataList[curAnimIndex].animName);
		float len = anim.clip.length;
		InvokeRepeating("DecoAnimEnd", 0.01f, len + 0.3f);
	}

	private bool Pause
	{
		get
		{
			return pause_;
		}
	}

	/// <summary>
	/// SpecialMode restarts a finished step (slider ≥ 0.99) or resumes a paused one. PlayMode
	/// rewinds the clip and audio at the end, then resumes. SoundBtnClick finally starts the audio.
	/// </summary>
	public void PlayBtnClick(UnityEngine.EventSystems.BaseEventData eventData)
	{
		pause_ = false;
		playBtn.gameObject.SetActive(false);
		pauseBtn.gameObject.SetActive(true);
		if (curState == SportStates.SpecialMode)
		{
			if (!isPauseDeco)
			{
				if(specialIndex <= 0)
				{
					specialIndex = 0;
				}
				if (slider.value >= 0.99f)
				{
					SetSpecialNext(specialIndex);
				}
				PlaySpecialNext();
			}
			else
			{
				anim[decomposeAnimDataList[curAnimIndex].animName].speed = decomposeAnimDataList[curAnimIndex].animSpeed;
				isPauseDeco = false;
			}
		}
		else
		{
			if (anim != null && allAnimData != null)
			{
				if (slider.value >= 0.99f)
				{
					slider.value = 0;
					Debug.Log("slider.value = 0;");
					anim[allAnimData.allAnim].time = 0;
					CKnowledgeManager.instance.m_CKAudioManager.ChangeAudioTime(0, false);
				}

				anim[allAnimData.allAnim].speed = allAnimData.allAnimSpeed;
				anim.Play();
			}
		}
		SoundBtnClick();
	}

	/// <summary>
	/// Speed 0 freezes the frame instead of stopping, so Play resumes from the same time.
	/// </summary>
	public void PauseBtnClick(UnityEngine.EventSystems.BaseEventData eventData)
	{
		pause_ = true;
		playBtn.gameObject.SetActive(true);
		pauseBtn.gameObject.SetActive(false);
		if (curState == SportStates.SpecialMode)
		{
			if (decomposeAnimDataList != null && decomposeAnimDataList.Count > 0)
			{
				if (curAnimIndex < decomposeAnimDataList.Count)
				{
					anim[decomposeAnimDataList[curAnimIndex].animName].speed = 0;
					isPauseDeco = true;
				}
			}
			CKnowledgeManager.instance.m_CKAudioManager.ChangeAduioType(false);
		}
		else
		{
			if (anim != null && allAnimData != null)
			{
				anim[allAnimData.allAnim].speed = 0;
			}
			BroadcastSprottAudioStop();
		}
	}

	/// <summary>
	/// Sample applies the time-0 pose at once, without waiting for the next frame.
	/// </summary>
	public void ResetAni(Animation ani, string name)
	{
		AnimationState state = ani[name];
		ani.Play(name);
		state.time = 0.0F;
		ani.Sample();
	}

	public int GetAllAudioId()
	{
		if (allAnimData != null)
		{
			return allAnimData.allAudioId;
		}

		// -1 signals that no whole-routine data is loaded.
		return -1;

	}

	public int GetDecoAudioId()
	{
		if (decomposeAnimDataList != null && decomposeAnimDataList.Count > 0)
		{
			// Only the first step's audio id is returned.
			return decomposeAnimDataList[0].audioId;
		}

		return -1;
	}

	private void SetBlackBoard(string str)
	{
		// Puts a fully transparent "----" in front of the text, then puts the text back at its
		// start position.
		blackboardText.text = "<color=#FFFFFF00>----</color>" + str;
		blackboardText.transform.localPosition = textInitPos;
	}

	public bool IsSpecial()
	{
		if (curState == SportStates.SpecialMode)
		{
			return true;
		}
		return false;
	}

	public void SoundBtnClick()
	{
		// Nothing plays while voice is off. The mode chooses step audio or whole-routine audio,
		// and broadcast routines seek by time instead.
		if (!CUserInfoManager.instance.IsOpenVoice)
		{
			return;
		}
		if (curState == SportStates.SpecialMode)
		{
			if (decomposeAnimDataList != null && decomposeAnimDataList.Count > 0)
			{
				if (curAnimIndex < decomposeAnimDataList.Count)
				{
					CKnowledgeManager.instance.SetAudioForSports(decomposeAnimDataList[curAnimIndex].audioId);
					
				}
			}
		}
		else
		{
			if (anim != null && allAnimData != null)
			{
				if (curState == SportStates.DecoMode)
				{
					if (IsBroadcastSport() == true)
					{
						BroadcastSprottDecoAudioPlay(curAnimIndex);
					}
					else
					{
						CKnowledgeManager.instance.SetAudioForSports(decomposeAnimDataList[curAnimIndex].audioId);
					}
				}
				else
				{
					if (IsBroadcastSport() == true)
					{
						BroadcastSprottAudioPlay(anim[allAnimData.allAnim].length * slider.value);
					}
					else
					{
						CKnowledgeManager.instance.SetAudioForSports(allAnimData.allAudioId);
					}
				}
			}
		}
	}

	public EBroadcastSport GetBroadcastSportType(string spName)
	{
		if (spName == "djt") return EBroadcastSport.DiJiuTao;
		else if (spName == "fflx") return EBroadcastSport.FangFeiLiXiang;
		else if (spName == "wdqc") return EBroadcastSport.WuDongQingChun;

		// Any name not listed gives None.
		return EBroadcastSport.None;
	}

	bool IsBroadcastSport()
	{
		if (string.IsNullOrEmpty(CUserInfoManager.instance.m_BroadcastSportName))
		{
			return false;
		}
		for (int i = 0; i < brocastSprotNameArray_.Length; i++)
		{
			if (CUserInfoManager.instance.m_BroadcastSportName == brocastSprotNameArray_[i])
			{
				return true;
			}
		}
		// A name that is set but not listed logs a warning and counts as non-broadcast.
		Debug.LogWarning("has no m_BroadcastSportName : " + CUserInfoManager.instance.m_BroadcastSportName);
		return false;
	}

	void BroadcastSprottAudioPlay(float time)
	{

		// Plays the whole routine's audio from time seconds.
		CKnowledgeManager.instance.SetAudioForSportsBrocast(allAnimData.allAudioId, true, time);
	}

	void BroadcastSprottAudioStop()
	{
		// false with -1 stops the same audio.
		CKnowledgeManager.instance.SetAudioForSportsBrocast(allAnimData.allAudioId, false, -1f);
	}

	/// <summary>
	/// Set by DecoAnimEnd and cleared by DotClick, Update, the data setter and DecoEndBtnClick.
	/// </summary>
	bool brocastSprotDecoPlaying = false;
	void BroadcastSprottDecoAudioPlay(int deco)
	{
		float p = 0;

		switch (GetBroadcastSportType(CUserInfoManager.instance.m_BroadcastSportName))
		{
			case EBroadcastSport.DiJiuTao:
				p = c000Clip[deco] / c000TotalFrame;
				break;
			case EBroadcastSport.FangFeiLiXiang:
				p = c100Clip[deco] / c100TotalFrame;
				break;
			case EBroadcastSport.WuDongQingChun:
				p = c200Clip[deco] / c200TotalFrame;
				break;
		}

		// Example: FangFeiLiXiang step 1 gives 600 / 8103 ≈ 0.074, so a 60 s clip starts the audio
		// at ≈ 4.4 s.
		float time = anim[allAnimData.allAnim].length * p;

		CKnowledgeManager.instance.SetAudioForSportsBrocast(allAnimData.allAudioId, true, time);
	}

	public void HideLableBtn()
	{
		// Hides both label buttons, so neither hide nor show is offered.
		hideBtn.gameObject.SetActive(false);
		showBtn.gameObject.SetActive(false);
	}

	private enum SportStates
	{
		None,
		PlayMode,
		DecoMode,
		SpecialMode,
	}
}

/// <summary>
/// 拆解动画播放状态及相关数据
/// </summary>
public class DecomposeAnimData
{
	public string animName;
	/// <summary>
	/// -1 repeats without limit; other values are counted down by DecoAnimEnd.
	/// </summary>
	public int loopNum;
	/// <summary>
	/// 1 makes the step cross-fade in.
	/// </summary>
	public int isFade;
	public int cutSelIndex;
	/// <summary>
	/// Read through SetDecoAnimState together with curCamIndex.
	/// </summary>
	public List<int> cameraIdList;
	public List<int> labelList;
	public int audioId;
	public string textStr;
	/// <summary>
	/// Speed applied each time DecoAnimEnd replays the step.
	/// </summary>
	public float animSpeed = 1;
}

/// <summary>
/// Whole-routine data, replaced as a whole by SetAllNameDataForSports.
/// </summary>
public class AllAnimData
{
	public string allAnim;
	public int allNum = 1;
	public string allTextStr;
	public int allAudioId;
	public int allCameraId;
	/// <summary>
	/// Speed used when PlayMode resumes; the slider and pause code sets it to 0 to freeze.
	/// </summary>
	public float allAnimSpeed;
}
