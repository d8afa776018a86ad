using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// Builds a physics lesson (type "3") from its config and walks through its steps. The steps are
/// the lesson's open events in ascending id order (event 0, the default, is not a step). Moving to
/// a step raises its lesson event, so the lesson shows and hides its objects as usual, and sets the
/// physics window's blackboard text and play button; the play button replays the step's model
/// animation and the sound button its narration.
/// </summary>
public class PhysicsKnowledgeManager : MonoBehaviour
{
    /// <summary>
    /// Set when the component is added. CKnowledgeManager creates it for the first physics lesson.
    /// </summary>
    public static PhysicsKnowledgeManager instance;

    /// <summary>
    /// The bundles of this lesson's models by model URL, filled by the model manager as they load.
    /// </summary>
    public Dictionary<string, AssetBundle> physicsLoadABDic = new Dictionary<string, AssetBundle>();

    private CKnowledgeManager m_KnowledgeManager;
    private CKnowledgePointWindowPhysics m_Window;

    /// <summary>
    /// Step event ids in ascending order, and the current one (-1 before the first step).
    /// </summary>
    private List<int> m_StepIds = new List<int>();
    private int m_StepIndex = -1;

    /// <summary>
    /// Blackboard text by event id.
    /// </summary>
    private Dictionary<int, string> m_BlackboardTexts = new Dictionary<int, string>();

    /// <summary>
    /// Narration objects by their id; a step plays the ones its open event shows.
    /// </summary>
    private Dictionary<int, GameObject> m_AudioTargets = new Dictionary<int, GameObject>();

    /// <summary>
    /// Model roots with their config, for replaying a step's animation.
    /// </summary>
    private Dictionary<GameObject, CKModelInfo> m_ModelTargets = new Dictionary<GameObject, CKModelInfo>();

    private void Awake()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        // CKnowledgeManager subscribed ChangeEventForPhysics when it created this component.
        CKEventManager.instance.RemoveKEvent(ChangeEventForPhysics);
        if (instance == this)
        {
            instance = null;
        }
    }

    public void SetKnowledgeManager(CKnowledgeManager knowledgeManager)
    {
        m_KnowledgeManager = knowledgeManager;
    }

    /// <summary>
    /// Starts a physics lesson: the previous lesson's data is dropped and the physics window, which
    /// CGameManager opened just before, takes the new steps.
    /// </summary>
    public void LoadPhysicsKnowledgeJson(JsonData ckbase, Action<int, GameObject> saveObject)
    {
        ClearAllData();
        m_Window = GameObject.Find("CKnowledgePointWindowPhysics").GetComponent<CKnowledgePointWindowPhysics>();
        m_Window.ClearEventsForPhysics();
    }

    /// <summary>
    /// Same entries as the common camera config; physics cameras stay active once made.
    /// </summary>
    public void ResolverCameraForPhysics(JsonData js, Action<int, GameObject> saveObject)
    {
        int count = js.Count;
        for (int i = 0; i < count; i++)
        {
            CKCameraInfo ci = m_KnowledgeManager.ReadCameraInfo(js[i]);
            m_KnowledgeManager.m_CKCameraManager.InitCKCameraForPhysics(ci, target =>
            {
                target.name = ci.m_id.ToString();
                saveObject(ci.m_id, target);
            });
        }
    }

    /// <summary>
    /// Same entries as the common image config. The image opens on the picture of its first key and
    /// keeps the position its prefab gives it.
    /// </summary>
    public void ResolverImageForPhysics(JsonData info, Action<int, GameObject> saveObject)
    {
        int count = info.Count;
        for (int i = 0; i < count; i++)
        {
            JsonData CurrInfo = info[i];
            string path = CurrInfo["path"].ToString();
            if (path.Length <= 0)
            {
                DebugHelper.LogError("ResolverImageForPhysics Path is Null!");
                continue;
            }

            CKImageInfo ckimageinfos = m_KnowledgeManager.ReadImageInfo(CurrInfo);
            JsonData blocks = CurrInfo["dic"];
            int firstKey = blocks.Count > 0 ? int.Parse(blocks[0]["key"].ToString()) : 0;

            GameObject imageObj = m_KnowledgeManager.m_KUIManager.Create(path);
            if (imageObj == null)
            {
                continue;
            }
            imageObj.GetComponent<CKImage>().InitImageForPhysics(firstKey, ckimageinfos);
            saveObject(ckimageinfos.m_id, imageObj);
        }
    }

    /// <summary>
    /// Same entries as the common video config, and the video bundle counts toward loading in the
    /// same way.
    /// </summary>
    public void ResolverVideoForPhysics(JsonData Info, Action<int, GameObject> saveObject)
    {
        int count = Info.Count;
        for (int i = 0; i < count; i++)
        {
            JsonData CurrVideo = Info[i];
            string path = CurrVideo["path"].ToString();
            if (path.Length <= 0)
            {
                DebugHelper.LogError("ResolverVideoForPhysics Path is Null!");
                continue;
            }
            CKVideoInfo ckVideo = m_KnowledgeManager.ReadVideoInfo(CurrVideo);
            GameObject videoObj = m_KnowledgeManager.m_KUIManager.CreateVideo(path, ckVideo);
            saveObject(ckVideo.m_id, videoObj);
        }
    }

    /// <summary>
    /// Physics texts are shown on the window's blackboard rather than as objects of their own: each
    /// keyed block of an entry becomes the blackboard text of the event with that key (the first
    /// block for a key wins).
    /// </summary>
    public void ResolverTextForPhysics(JsonData textInfo, Action<int, GameObject> saveObject)
    {
        int count = textInfo.Count;
        for (int i = 0; i < count; i++)
        {
            JsonData CurrInfo = textInfo[i];
            CKTextInfo cktextinfo = new CKTextInfo();

            JsonData mDicMapList = CurrInfo["dic"];
            int UINum = mDicMapList.Count;
            for (int j = 0; j < UINum; j++)
            {
                JsonData InfoItem = mDicMapList[j];
                List<CRichTextTarget> listTips = m_KnowledgeManager.ReadRichTextRuns(InfoItem["dic"]);

                int mapKey;
                int.TryParse(InfoItem["key"].ToString(), out mapKey);
                if (!cktextinfo.m_DicTipsMap.ContainsKey(mapKey))
                    cktextinfo.m_DicTipsMap.Add(mapKey, listTips);
                if (!m_BlackboardTexts.ContainsKey(mapKey))
                    m_BlackboardTexts.Add(mapKey, cktextinfo.GetText(mapKey).Replace("\\n", "\n"));
            }
        }
    }

    /// <summary>
    /// Same entries as the common button config. The button keeps the position its prefab gives it.
    /// </summary>
    public void ResolverButtonForPhysics(JsonData BInfo, Action<int, GameObject> saveObject)
    {
        int num = BInfo.Count;
        for (int i = 0; i < num; i++)
        {
            JsonData buttoninfo = BInfo[i];
            string path = buttoninfo["path"].ToString();
            if (path.Length <= 0)
            {
                DebugHelper.LogError("ResolverButtonForPhysics Path is Null!");
                continue;
            }
            CKButtonInfo btn = m_KnowledgeManager.ReadButtonInfo(buttoninfo);

            GameObject buttonObj = m_KnowledgeManager.m_KUIManager.Create(path);
            if (buttonObj == null)
            {
                continue;
            }
            buttonObj.GetComponent<CKButton>().InitButtonForPhysics(btn);
            saveObject(btn.m_id, buttonObj);
        }
    }

    /// <summary>
    /// Same entries as the common model config, and the models count toward loading in the same
    /// way.
    /// </summary>
    public void ResolverModelForPhysics(JsonData model, Action<int, GameObject> saveObject)
    {
        int num_model = model.Count;
        m_KnowledgeManager.ReportModelLoadUnits(num_model);
        for (int i = 0; i < num_model; i++)
        {
            CKModelInfo mi = m_KnowledgeManager.ReadModelInfo(model[i]);
            m_KnowledgeManager.m_KnowledgeModelManager.CreateModelForPhysics(mi, target =>
            {
                m_ModelTargets[target] = mi;
                saveObject(mi.m_id, target);
            });
        }
    }

    /// <summary>
    /// One narration clip per entry (its first clip). The clip is loaded but not played; a step
    /// plays it when the step's open event shows it.
    /// </summary>
    public void ResolverAudioForPhysics(JsonData js, Action<int, GameObject> saveObject)
    {
        int count = js.Count;
        for (int i = 0; i < count; i++)
        {
            JsonData jsAudio = js[i];
            CKAudioInfo ai = new CKAudioInfo();
            ai.path = jsAudio["path"].ToString();
            ai.m_id = int.Parse(jsAudio["id"].ToString());
            // The config's "0" means auto-play, as in the other lessons.
            int auto;
            ai.m_isAuto = int.TryParse(jsAudio.TryParse("auto"), out auto) && auto == 0;

            JsonData jsClips = jsAudio["clips"];
            if (jsClips.Count > 0)
            {
                ai.m_AudioClips.Add(ai.m_id, jsClips[0]["val"].ToString());
            }
            else
            {
                DebugHelper.LogError("ResolverAudioForPhysics no clip: " + ai.m_id);
                continue;
            }

            m_KnowledgeManager.m_CKAudioManager.CreateAudioSoureForPhysics(ai, target =>
            {
                m_AudioTargets[ai.m_id] = target;
                saveObject(ai.m_id, target);
            });
        }
    }

    /// <summary>
    /// Fills CKnowledgeManager's open lists with the common loader, and takes every event id in
    /// them, except the default 0, as a step of the lesson.
    /// </summary>
    public void ResolverOpenStateForPhysics(JsonData Info)
    {
        m_KnowledgeManager.ResolverOpenState(Info);
        int count = Info.Count;
        for (int i = 0; i < count; i++)
        {
            int EventID;
            int.TryParse(Info[i]["enventid"].ToString(), out EventID);
            if (EventID != 0 && !m_StepIds.Contains(EventID))
            {
                m_StepIds.Add(EventID);
            }
            m_Window.AddEventData(EventID);
        }
        m_StepIds.Sort();
        m_Window.SetLeftAndRightActive(m_StepIds.Count > 1);
    }

    /// <summary>
    /// Lesson event handler: shows the event's blackboard text, and when the event is a step it
    /// becomes the current step and the play button shows whether the step has an animation.
    /// It is subscribed for good, so it does nothing while no physics lesson is loaded.
    /// </summary>
    public void ChangeEventForPhysics(int id)
    {
        if (m_Window == null)
        {
            return;
        }
        string text;
        if (m_BlackboardTexts.TryGetValue(id, out text))
        {
            m_Window.SetBlackBoardText(text);
        }
        // The default view comes before the first step, so the Next that follows it (after the
        // loading screen, which may raise it more than once) always lands on the first step.
        if (id == 0)
        {
            m_StepIndex = -1;
            m_Window.curEveIndex = -1;
        }
        int index = m_StepIds.IndexOf(id);
        if (index >= 0)
        {
            m_StepIndex = index;
            m_Window.curEveIndex = index;
            m_Window.SetPlayBtnActive(HasAnimation(id));
        }
    }

    /// <summary>
    /// Goes to the next step, from the last back to the first.
    /// </summary>
    public void PlayNextBtnClick()
    {
        if (m_StepIds.Count == 0)
        {
            return;
        }
        int index = m_StepIndex + 1;
        if (index >= m_StepIds.Count)
        {
            index = 0;
        }
        GoToStep(index);
    }

    /// <summary>
    /// Goes to the previous step, from the first round to the last.
    /// </summary>
    public void PlayPreBtnClick()
    {
        if (m_StepIds.Count == 0)
        {
            return;
        }
        int index = m_StepIndex - 1;
        if (index < 0)
        {
            index = m_StepIds.Count - 1;
        }
        GoToStep(index);
    }

    /// <summary>
    /// Replays the current step's animation from its start on every model that has one.
    /// </summary>
    public void PlayBtnClick()
    {
        if (m_StepIndex < 0 || m_StepIndex >= m_StepIds.Count)
        {
            return;
        }
        int id = m_StepIds[m_StepIndex];
        foreach (KeyValuePair<GameObject, CKModelInfo> pair in m_ModelTargets)
        {
            if (pair.Key == null || !pair.Value.m_ModelAnimationClips.ContainsKey(id))
            {
                continue;
            }
            CKModel ckModel = pair.Key.GetComponent<CKModel>();
            // Before its bundle has loaded the model has nothing to play.
            if (ckModel.ModelGameObject != null)
            {
                ckModel.ChangeModelEvent(id);
            }
        }
    }

    /// <summary>
    /// Plays the current step's narration from the start (when voice is on) and stops every other
    /// narration of the lesson.
    /// </summary>
    public void PlayAudioBySoundBtn()
    {
        List<int> openIds = null;
        if (m_StepIndex >= 0 && m_StepIndex < m_StepIds.Count)
        {
            m_KnowledgeManager.OpenTargets.TryGetValue(m_StepIds[m_StepIndex], out openIds);
        }
        foreach (KeyValuePair<int, GameObject> pair in m_AudioTargets)
        {
            if (pair.Value == null)
            {
                continue;
            }
            AudioSource source = pair.Value.GetComponent<AudioSource>();
            if (source == null)
            {
                continue;
            }
            if (openIds != null && openIds.Contains(pair.Key) && source.clip != null && CUserInfoManager.instance.IsOpenVoice)
            {
                source.enabled = true;
                source.time = 0;
                source.Play();
            }
            else
            {
                source.Stop();
            }
        }
    }

    /// <summary>
    /// Forgets the lesson's steps, texts, objects, bundles and window. The objects themselves are
    /// destroyed by the UI, model, audio and camera managers.
    /// </summary>
    public void ClearAllData()
    {
        m_StepIds.Clear();
        m_StepIndex = -1;
        m_BlackboardTexts.Clear();
        m_AudioTargets.Clear();
        m_ModelTargets.Clear();
        physicsLoadABDic.Clear();
        m_Window = null;
    }

    /// <summary>
    /// Raises the step's lesson event, then plays its narration.
    /// </summary>
    private void GoToStep(int index)
    {
        m_StepIndex = index;
        CKEventManager.instance.NotifyKListener(m_StepIds[index]);
        PlayAudioBySoundBtn();
    }

    private bool HasAnimation(int id)
    {
        foreach (CKModelInfo info in m_ModelTargets.Values)
        {
            if (info.m_ModelAnimationClips.ContainsKey(id))
            {
                return true;
            }
        }
        return false;
    }
}
