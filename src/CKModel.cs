/*
 * Wraps one loaded model and its Animation, and lets shared sync events control playback.
 * InitModel must run first: it stores the model info, takes the model's Animation and applies the
 * default local transform. Start registers ChangeModelEvent, SetAnimationTime and
 * SetAnimationPlayType with CKEventManager, and OnDestroy removes the same three. ChangeModelEvent
 * applies a per-id transform and starts the clip mapped to that id, recording its name. Update
 * then reports that clip's progress through OnAnimationFinished. OcResponse shows or hides the
 * model, and that flag gates both Update and play control.
 */
using UnityEngine;

public class CKModel : MonoBehaviour,IOcInterface
{
    //动画信息
    public Animation m_Animation;

    /// <summary>
    /// The object passed to InitModel; while it is null, OCModel does nothing.
    /// </summary>
    private GameObject m_Model;

    private CKModelInfo m_ModelInfo = new CKModelInfo();

    public CKModelInfo ModelInfo
    {
        get
        {
            return m_ModelInfo;
        }

    }
    public GameObject ModelGameObject
    {
        get
        {
            return m_Model;
        }

    }

    [SerializeField]
    private string m_strAnimationClipName = "";

    /// <summary>
    /// Set only by OCModel; Update and SetAnimationPlayType do nothing while it is false.
    /// </summary>
    private bool isActive = false;

    /// <summary>
    /// Last progress value sent, as a fraction from 0 to 1 of the clip length.
    /// </summary>
    private float m_AnimationPercent = 0;

    bool m_IsAnimation = false;

    void Start()
    {
        AddEventListen();
    }


    void OnDestroy()
    {
        RemoveEventListen();
    }

    public void OcResponse(bool value)
    {
        OCModel(value);
    }

    public void OCModel(bool isOC)
    {
        // Before InitModel there is no object, so both visibility and isActive stay unchanged.
        if (m_Model == null)
        {
            return;
        }
        m_Model.gameObject.SetActive(isOC);
        isActive = isOC;
    }
    //更新动画时间
    void Update()
    {

        if (m_Animation != null && isActive && m_Animation.isPlaying && m_strAnimationClipName.Length > 0)
        {
            if(m_Animation[m_strAnimationClipName] == null)
            {
                return;
            }
            // A looping clip with a configured count stops once normalizedTime, which keeps
            // growing across loops, passes that count; e.g. with a count of 3 it stops after three
            // full passes and reports 1.
            if (m_Animation[m_strAnimationClipName].wrapMode == WrapMode.Loop && ModelInfo.m_ModelAnimLoopNums.ContainsKey(m_strAnimationClipName))
            {
                if(m_Animation[m_strAnimationClipName].normalizedTime > ModelInfo.m_ModelAnimLoopNums[m_strAnimationClipName])
                {
                    m_Animation.Stop(m_strAnimationClipName);
                    CKEventManager.instance.getSyncListenEventManager.EventTrigger<float>(SyncListenEventType.OnAnimationFinished, 1f);
                }
                
                // While under its count, such a clip sends no progress at all; looping clips
                // without a count fall through to the progress path below.
                return;
            }
            // A clip paused by SetAnimationPlayType(false) has speed 0 and sends nothing.
            if (m_Animation[m_strAnimationClipName].speed != 0)
            {
                // With less than one frame left, progress is sent as exactly 1 instead of a
                // fraction.
                if (m_Animation[m_strAnimationClipName].length - m_Animation[m_strAnimationClipName].time > Time.deltaTime)
                {
                    // The two scale factors cancel, leaving time / length; e.g. 1.5 s into a 6 s
                    // clip gives 0.25.
                    m_AnimationPercent = (m_Animation[m_strAnimationClipName].time * 100000f) / m_Animation[m_strAnimationClipName].length * 0.00001f;
                    CKEventManager.instance.getSyncListenEventManager.EventTrigger<float>(SyncListenEventType.OnAnimationFinished, m_AnimationPercent);
                }
                else
                {
                    m_AnimationPercent = 1f;
                    CKEventManager.instance.getSyncListenEventManager.EventTrigger<float>(SyncListenEventType.OnAnimationFinished, 1f);
                }
                
            }
        }
    }

    /// <summary>
    /// 事件监听
    /// </summary>
    private void AddEventListen()
    {
        CKEventManager.instance.AddKEvent(ChangeModelEvent);
        CKEventManager.instance.getSyncListenEventManager.AddEventListener<float>(SyncListenEventType.SetAnimationTime, SetAnimationTime);
        CKEventManager.instance.getSyncListenEventManager.AddEventListener<bool>(SyncListenEventType.SetAnimationPlayType, SetAnimationPlayType);
    }

    /// <summary>
    /// 移除事件监听
    /// </summary>
    void RemoveEventListen()
    {
        CKEventManager.instance.RemoveKEvent(ChangeModelEvent);
        CKEventManager.instance.getSyncListenEventManager.RemoveEventListener<float>(SyncListenEventType.SetAnimationTime, SetAnimationTime);
        CKEventManager.instance.getSyncListenEventManager.RemoveEventListener<bool>(SyncListenEventType.SetAnimationPlayType, SetAnimationPlayType);
    }

    /// <summary>
    /// 设置动画时间
    /// </summary>
    /// <param name="percent"></param>
    private void SetAnimationTime(float percent)
    {
        // Seeking needs a known clip name; percent maps linearly to time, e.g. 0.5 on a 4 s clip
        // sets time 2.
        if (m_strAnimationClipName.Length <= 0)
        {
            return;
        }
        m_Animation[m_strAnimationClipName].time = m_Animation[m_strAnimationClipName].length * percent;
    }


    /// <summary>
    /// 设置动画播放状态
    /// </summary>
    /// <param name="isplay"></param>
    private void SetAnimationPlayType(bool isplay)
    {
        if (isActive == false)
        {
            return;
        }
        if (m_Animation == null || m_Animation.clip == null)
        {
            return;
        }

        // With no clip chosen yet, the Animation's default clip is started and frozen at speed 0,
        // so the branch below alone decides whether it runs.
        if (m_strAnimationClipName.Length <= 0)
        {
            m_strAnimationClipName = m_Animation.clip.name;
            m_Animation.Play(m_strAnimationClipName);
            m_Animation[m_strAnimationClipName].speed = 0f;
        }

        if (isplay)
        {
            m_Animation[m_strAnimationClipName].speed = 1f;
            // If the clip is within a frame of its end, it is rewound to 0 so that resuming
            // replays it from the start.
            if (m_Animation.GetClip(m_strAnimationClipName).length - m_Animation[m_strAnimationClipName].time < Time.deltaTime)
            {
                m_Animation[m_strAnimationClipName].time = 0;
                m_Animation.Play(m_strAnimationClipName);
            }
            // Parameterless Play uses m_Animation.clip, which ChangeModelEvent sets to the same
            // named clip.
            m_Animation.Play();
        }
        else
        {
            // Pausing sets speed 0 instead of stopping, so the current time is kept for a later
            // resume.
            m_Animation[m_strAnimationClipName].speed = 0f;
        }
    }

    /// <summary>
    /// 初始化模型信息
    /// </summary>
    /// <param name="info"></param>
    /// <param name="model"></param>
    public void InitModel(CKModelInfo info, GameObject model)
    {
        m_ModelInfo = info;

        // ChangeModelEvent, SetAnimationTime and SetAnimationPlayType all use m_Animation or
        // m_Model, so this must run before those events arrive.
        m_Animation = model.GetComponent<Animation>();
        model.transform.localPosition = info.m_DefaultPosition;
        model.transform.localRotation = Quaternion.Euler(info.m_DefaultRotation);
        model.transform.localScale = info.m_DefaultScale;
        m_Model = model;

    }

    /// <summary>
    /// 事件切换模型
    /// </summary>
    /// <param name="id"></param>
    public void ChangeModelEvent(int id)
    {
        //选择模型位置改变
        if (ModelInfo.m_Dic3DBASEMap.ContainsKey(id) && CUserInfoManager.instance.m_CurrSubjectName != "地理")
        {
            // This per-id transform is skipped while CUserInfoManager's current subject name is
            // "地理".
            m_Model.transform.localPosition = ModelInfo.m_Dic3DBASEMap[id].m_DefaultPosition;
            m_Model.transform.localRotation = Quaternion.Euler(ModelInfo.m_Dic3DBASEMap[id].m_DefaultRotation);
            m_Model.transform.localScale = ModelInfo.m_Dic3DBASEMap[id].m_DefaultScale;
        }
        // Ids without a clip, empty clip names and clips unknown to the Animation are ignored, so
        // the previous clip name stays in use.
        if (ModelInfo.m_ModelAnimationClips.ContainsKey(id) && ModelInfo.m_ModelAnimationClips[id].Length > 0)
        {
            if(m_Animation[ModelInfo.m_ModelAnimationClips[id]] != null)
            {
                m_Animation[ModelInfo.m_ModelAnimationClips[id]].time = 0;
                m_Animation[ModelInfo.m_ModelAnimationClips[id]].speed = 1f;
                m_Animation.Play(ModelInfo.m_ModelAnimationClips[id]);//动画播放
                if (m_Animation.GetClip(ModelInfo.m_ModelAnimationClips[id]) != null)
                {
                    // Making it the default clip lets the parameterless Play in
                    // SetAnimationPlayType resume this same clip.
                    m_Animation.clip = m_Animation.GetClip(ModelInfo.m_ModelAnimationClips[id]);
                }
                else
                {
                    DebugHelper.LogWarning("has no clip :" + ModelInfo.m_ModelAnimationClips[id]);
                }
                m_strAnimationClipName = ModelInfo.m_ModelAnimationClips[id];

            }
        }
    }

    public void EventTrigger(int eventId)
    {
        // Negative ids mean no event, e.g. the -1 used elsewhere for an unset trigger.
        if(eventId < 0)
        {
            return;
        }
        CKEventManager.instance.NotifyKListener(eventId);
    }
}
