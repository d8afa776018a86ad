/*
 * Drives a play/pause toolbar and a draggable progress slider for a sequence of slider events, and
 * keeps the buttons, the audio manager and other listeners in step through the sync event manager.
 * Button clicks go to PlayOrPause, which toggles m_isPaly and raises event -10. The -10 listener,
 * SetPlayerProgressType, then swaps which button is visible. Incoming -11 values move the slider
 * unless the user is dragging or the panel is inactive, and drag values go back out as event -12.
 * OcResponse opens or closes the panel, resets the slider and re-runs InitPlayerProgress with the
 * stored info.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CKPlayerProgress : MonoBehaviour,IOcInterface
{
    /// <summary>
    /// Stays true from each open until the first play. That first PlayOrPause notifies the first
    /// slider event before toggling. ClickSliderButtonCallback also clears it.
    /// </summary>
    private bool isFirstOpen = true;
    /// <summary>
    /// 播放按钮
    /// </summary>
    public Button m_btnPlay;
    /// <summary>
    /// 暂停播放按钮
    /// </summary>
    public Button m_btnPause;
    /// <summary>
    /// 滑动进度条
    /// </summary>
    public CKSlider m_Slider;
    /// <summary>
    /// 当前进度条状态  true 暂停  false 播放
    /// </summary>
    public bool m_isPaly = false;

    /// <summary>
    /// 是否按住小球进行拖拽
    /// </summary>
    private bool isDrag = false;
    /// <summary>
    /// 是否正在播放
    /// </summary>
    private bool isActive = false;
    /// <summary>
    /// 进度条信息
    /// </summary>
    private CKPlayerProgressInfo m_PlayerProgressInfo = new CKPlayerProgressInfo();

    /// <summary>
    /// 上次播放的id
    /// </summary>
    private int savaID = -1;

    // Use this for initialization
    void Start()
    {
       // Slider callbacks are wired only when a slider is assigned. The buttons below are wired
       // without any check, so m_btnPlay and m_btnPause must be set.
       if(m_Slider != null)
        {
            m_Slider.OnDragCallback = (value) =>
            {
                SetAnimationTime(value);
            };

            m_Slider.OnPointerDownCallback = () =>
            {
                SliderPointerDown();
            };

            m_Slider.OnPointerUpCallback = () =>
            {
                SliderPointerUp();
            };
        }
        // Exactly one of the two buttons is visible: play while m_isPaly is false, pause while it
        // is true. Both call PlayOrPause, so either one acts as a toggle.
        m_btnPlay.gameObject.SetActive(!m_isPaly);
        m_btnPause.gameObject.SetActive(m_isPaly);
        m_btnPlay.onClick.AddListener(() =>
        {
            PlayOrPause();
        });
        m_btnPause.onClick.AddListener(() =>
        {
            PlayOrPause();
        });

        AddEventListen();
    }

    /// <summary>
    /// 添加事件监听
    /// </summary>
    public void AddEventListen()
    {
        if(m_Slider != null)
        {
            // Without a slider this registration is skipped, and so is the -10 listener that swaps
            // the buttons after PlayOrPause. ReMoveEventListen uses the same guard, so the two
            // stay balanced.
            CKEventManager.instance.getSyncListenEventManager.AddEventListener<float>(-11, SetSliderValue);
            CKEventManager.instance.getSyncListenEventManager.AddEventListener<bool>(-10, SetPlayerProgressType);
        }
    }

    /// <summary>
    /// 移除事件监听
    /// </summary>
    public void ReMoveEventListen()
    {
        if (m_Slider != null)
        {
            CKEventManager.instance.getSyncListenEventManager.RemoveEventListener<float>(-11, SetSliderValue);
            CKEventManager.instance.getSyncListenEventManager.RemoveEventListener<bool>(-10, SetPlayerProgressType);
        }
    }


    void OnDestroy()
    {
        // Unregisters so the shared event manager stops calling into a destroyed component.
        ReMoveEventListen();

    }

    /// <summary>
    /// 初始化进度条
    /// </summary>
    /// <param name="info"></param>
    public void InitPlayerProgress(CKPlayerProgressInfo info)
    {
        
        // The info is stored so that OCPlayerProgress can re-run this method on every open.
        m_PlayerProgressInfo = info;


        if (m_Slider != null)
        {
            m_Slider.SetPointsEvent(info.m_SliderEventInfo);
            m_Slider.OnClickButtonCallback = () =>
            {
                ClickSliderButtonCallback();
            };

            // Reaching the end pauses and clears savaID. The next play then re-notifies the
            // current slider event instead of only resuming audio.
            m_Slider.OnEndButtonCallback = () =>
            {
                EndSliderButtonCallback();
                savaID = -1;
            };
        }
    }

    public void OcResponse(bool isOC)
    {
        OCPlayerProgress(isOC);
    }

    /// <summary>
    /// 播放器前置条件
    /// </summary>
    /// <param name="isOC"></param>
    private void OCPlayerProgress(bool isOC)
    {
        // isActive is set before the reset below. On open, SetSliderValue(0) moves the slider to
        // the start unless a drag is in progress. On close it is ignored, because isActive is
        // already false.
        isActive = isOC;

        if(m_Slider != null)
        {   
            SetSliderValue(0);
        }

       
        if (isOC)
        {
            // Opening restores the first-play path, forces the paused state, sends -12 with 0 and
            // re-applies the stored info to the slider.
            isFirstOpen = true;
            EndSliderButtonCallback();
            CKEventManager.instance.getSyncListenEventManager.EventTrigger<float>(-12, 0);
            InitPlayerProgress(m_PlayerProgressInfo);
        }

        if(isOC == false)
        {
            // Closing only forces the paused state and the matching button layout.
            EndSliderButtonCallback();
        }

    }

    /// <summary>
    /// 播放或者暂停
    /// </summary>
    public void PlayOrPause()
    {
        //开始点击播放
        if (!m_isPaly && isFirstOpen)
        {
            //播放考虑上来播放进度条为0的情况下
            CKEventManager.instance.NotifyKListener(m_PlayerProgressInfo.m_SliderEventInfo[0].m_EventID); ;
            // Expects m_SliderEventInfo to hold at least one entry. The first event's ID is
            // remembered here so that, if the slider's current event is still that one, the play
            // branch below resumes audio instead of notifying the event a second time.
            savaID = m_PlayerProgressInfo.m_SliderEventInfo[0].m_EventID;

            isFirstOpen = !isFirstOpen;
        }

        //取反
        m_isPaly = !m_isPaly;

        //改变播放状态
        CKEventManager.instance.getSyncListenEventManager.EventTrigger<bool>(-10, m_isPaly);

        //默认执行播放
        if(m_isPaly == true)
        {

            // Trace of a first click with the slider on its first event: that event is notified
            // above, savaID takes its ID, the state toggles to playing, and here savaID matches,
            // so only ChangeAduioType(true) runs. If the slider has moved to another event, that
            // event is notified and becomes savaID.
            if(savaID != m_Slider.m_currSliderEventInfo.m_EventID)
            {
                savaID = m_Slider.m_currSliderEventInfo.m_EventID;
                CKEventManager.instance.NotifyKListener(m_Slider.m_currSliderEventInfo.m_EventID);

            }
            else if(savaID == m_Slider.m_currSliderEventInfo.m_EventID)
            {
                CKnowledgeManager.instance.m_CKAudioManager.ChangeAduioType(true);
            }
          
        }
        else
        {
            // Pausing always passes false to the audio manager, whatever event is current.
            CKnowledgeManager.instance.m_CKAudioManager.ChangeAduioType(false);
        }

        //如果只要一个声音，则处理该逻辑
        if (m_PlayerProgressInfo.m_SliderEventInfo.Count == 1)
        {
            // With a single slider event, a play or pause before the end (value below 1) re-sends
            // the current slider value as event -12.
            if (m_Slider.m_Slider.value < 1)
            {
                CKEventManager.instance.getSyncListenEventManager.EventTrigger<float>(-12, m_Slider.m_Slider.value);
            }
        }
        
    }

    /// <summary>
    /// 播放或暂停 - 代码控制
    /// </summary>
    /// <param name="isplay"></param>
    public void SetPlayerProgressType(bool isplay)
    {
        // Also reached through event -10, which PlayOrPause, the slider callbacks and
        // OCPlayerProgress raise. This is where the buttons follow the shared play state.
        m_isPaly = isplay;
        m_btnPlay.gameObject.SetActive(!m_isPaly);
        m_btnPause.gameObject.SetActive(m_isPaly);
        

    }

    /// <summary>
    /// 设置进度条显示
    /// </summary>
    /// <param name="value"></param>
    private void SetSliderValue(float value)
    {
        // Skips updates while the thumb is held, so incoming progress does not fight the user's
        // drag. Also skips them while the panel is closed.
        if (!isDrag && isActive)
        {
            m_Slider.SetSliderValue(value);
        }
    }

    /// <summary>
    /// 拖拽动画时间
    /// </summary>
    /// <param name="value"></param>
    private void SetAnimationTime(float value)
    {
        
        // Only drag movement is forwarded as -12. Values set through SetSliderValue are not echoed
        // back.
        if (isDrag)
        {
            CKEventManager.instance.getSyncListenEventManager.EventTrigger<float>(-12, value);
        }
    }

    private void SetAudioTime(float value)
    {
        if (isDrag)
        {
            CKnowledgeManager.instance.m_CKAudioManager.ChangeAudioTime(value,false);
        }
    }

    private void ChangeAudioType_Global()
    {
        if (CUserInfoManager.instance.IsOpenVoice && !m_isPaly)
        {
            CKnowledgeManager.instance.m_CKAudioManager.ChangeAduioType(false);
        }
        
    }

    /// <summary>
    /// 局部变量和全局变量同步
    /// </summary>
    /// <param name="play"></param>
    private void ChangeAudioType_Local(bool play)
    {
        //全局
        bool i = CUserInfoManager.instance.IsOpenVoice;

        if (play)
        {
            
            //全局音量
            if (i)
            {
            
            //当前进度条
            float progress = m_Slider.GetSliderValue();
                Debug.LogError("progress:"+progress);
                //如果是接近结尾
                if (progress >= 0.99f)
                {
                    progress = 0;
                    CKnowledgeManager.instance.m_CKAudioManager.ChangeAudioTime(progress, false);
                    return;
                }
                
                CKnowledgeManager.instance.m_CKAudioManager.ChangeAudioTime(progress, false);
                CKnowledgeManager.instance.m_CKAudioManager.ChangeAduioType(true);
            }

        }
        else
        {
            
            //设置当前音量暂停
            
            if (m_Slider.GetSliderValue() < 0.99f)
            {
                CKnowledgeManager.instance.m_CKAudioManager.ChangeAduioType(false);
            }
        }
    }

    #region 滑动条事件
    /// <summary>
    /// 按住滑动块
    /// </summary>
    private void SliderPointerDown()
    {
        
        // The guard makes repeated pointer-down events harmless. The first one pauses, shows the
        // play button, broadcasts -10 with false and marks a drag, so SetSliderValue stops moving
        // the thumb.
        if (!isDrag)
        {
            m_isPaly = false;
            m_btnPlay.gameObject.SetActive(!m_isPaly);
            m_btnPause.gameObject.SetActive(m_isPaly);
            CKEventManager.instance.getSyncListenEventManager.EventTrigger<bool>(-10, false);
            isDrag = true; 
        }

        
    }

    /// <summary>
    /// 点击滑动块
    /// </summary>
    private void ClickSliderButtonCallback()
    {

            // Starts playing without notifying any event. Clearing isFirstOpen stops a later
            // PlayOrPause from notifying the first event again.
            m_isPaly = true;
            m_btnPlay.gameObject.SetActive(!m_isPaly);
            m_btnPause.gameObject.SetActive(m_isPaly);
            CKEventManager.instance.getSyncListenEventManager.EventTrigger<bool>(-10, m_isPaly);

        if (isFirstOpen)
        {
            isFirstOpen = false;
        }
    }

    /// <summary>
    /// 进度条完成
    /// </summary>
    private void EndSliderButtonCallback()
    {
        // Forces the paused state. Used when the slider reaches its end and by both branches of
        // OCPlayerProgress.
        m_isPaly = false;
        m_btnPlay.gameObject.SetActive(!m_isPaly);
        m_btnPause.gameObject.SetActive(m_isPaly);
        CKEventManager.instance.getSyncListenEventManager.EventTrigger<bool>(-10, m_isPaly);
    }

    /// <summary>
    /// 放开滑动块
    /// </summary>
    private void SliderPointerUp()
    {
        
        if (isDrag)
        {
            // Ends the drag so that SetSliderValue resumes. Playback stays paused until play is
            // pressed.
            isDrag = false;
        }

        

    }
    #endregion


}
