/*
 * Drives one playback control panel for a motion sequence by turning button and toggle input into
 * knowledge events, sync triggers and audio changes, using the id lists in its
 * CKSportControllerData. The panel has two modes, held in mode. In continuous mode (false) a
 * single play/pause toggle runs the whole sequence. In decomposed mode (true) previous/next
 * buttons step through decomposeEventID by currentIdx. m_isfirst marks that no step has been fired
 * since the last reset, so the first play or Next press acts differently from later ones. Init
 * must supply the data before use, and OnEnable/OnDisable add and drop the -11 listener, with
 * OnDisable also returning the panel to continuous mode.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 运动多媒体控制器
/// </summary>
public class CKSportController : MonoBehaviour,IOcInterface
{
    /// <summary>
    /// Replaced wholesale by Init; the lists inside are filled by MidExaSportMgr's JSON parsing.
    /// </summary>
    [SerializeField] private CKSportControllerData data = new CKSportControllerData();

    [SerializeField] private Button btnBack;

    [SerializeField] private Toggle togView;

    [SerializeField] private MyToggle togPlayOrPause;

    [SerializeField] private Button togMode;

    [SerializeField] private Text modeText;

    //上一个
    [SerializeField] private Button btnPre;

    //下一个
    [SerializeField] private Button btnNext;
    //文字
    [SerializeField] private Button btnText;

    //当前索引
    [SerializeField] private int currentIdx;

    [SerializeField] private SportText ISportText;

    // 暂停图片
    [SerializeField] private Image img_play;

    // 播放图片
    [SerializeField] private Image img_pause;

    [SerializeField] private Text Txt_play;

    //第一次开启
    private bool m_isfirst = true;

    /// <summary>
    /// true is decomposed mode and false is continuous; this serialized default is overridden to
    /// false by Init and OnDisable.
    /// </summary>
    [SerializeField] private bool mode = true;

    private void Start()
    {
        //动作暂停或开启
        togPlayOrPause.onValueChanged.AddListener((value) =>
        {
            img_play.gameObject.SetActive(!value);
            img_pause.gameObject.SetActive(value);
            Txt_play.text = value ? "暂停" : "播放";
            //第一次开启连续动作的时候
            if (!mode && m_isfirst)
            {
                // In continuous mode only the first turn-on after a reset fires
                // decomposeEventID[0]; later toggles just pause or resume through the -10 trigger
                // below.
                m_isfirst = false;
                CKEventManager.instance.NotifyKListener(data.decomposeEventID[0]);
            }

            CKEventManager.instance.getSyncListenEventManager.EventTrigger(-10, value);//播放窗口子项管理器暂停播放和恢复播放状态更改
            CKnowledgeManager.instance.m_CKAudioManager.ChangeAduioType(value);//切换动作之后更新音频状态
            // Any open model labels are hidden whenever the playback state changes.
            MidExaSportMgr.Inst.HideLabel();
        });

        //返回
        btnBack.onClick.AddListener(() =>
        {
            //模式模型还原为false；
            mode = false;
            // OCMainPage deactivates every UI target, this panel included, so OnDisable then
            // resets the panel's mode, index and icons.
            MidExaSportMgr.Inst.OCMainPage(true);
            Screen.orientation = ScreenOrientation.Portrait;
        });

        //横竖屏
        togView.onValueChanged.AddListener((value) =>
        {
            // Camera event 0 goes with portrait and 1 with landscape; with fewer than two ids only
            // the orientation changes.
            Screen.orientation = value ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait;
            if (data.cameraEventID.Count >= 2)
                CKEventManager.instance.NotifyKListener(value ? data.cameraEventID[1] : data.cameraEventID[0]);
        });

        //更改模式
        togMode.onClick.AddListener(() =>
        {
            //连续动作-分解动作
            mode = !mode;
            modeText.text = mode ? "分解动作" : "连续动作";
            // Decomposed mode shows previous/next and hides the play toggle; continuous mode does
            // the reverse.
            OcUIObj(mode);
            if (mode)
            {
                CKnowledgeManager.instance.m_CKAudioManager.ChangeAduioType(true);
                // Entering decomposed mode fires step 0 and pauses, then ResetController sets the
                // index to 0 with only Next enabled.
                CKEventManager.instance.NotifyKListener(data.decomposeEventID[0]);
                CKEventManager.instance.getSyncListenEventManager.EventTrigger(-10,false);//播放窗口子项管理器暂停播放和恢复播放状态更改
                ResetController();
                
            }
            else
            {
                // The play toggle is forced off on entering continuous mode, so playback starts
                // from a stopped state, and step 0 is fired again.
                togPlayOrPause.isOn = false;
                CKEventManager.instance.NotifyKListener(data.decomposeEventID[0]);
                CKEventManager.instance.getSyncListenEventManager.EventTrigger(-10, false);//播放窗口子项管理器暂停播放和恢复播放状态更改
                CKnowledgeManager.instance.m_CKAudioManager.ChangeAduioType(false);
            }
            // Both branches end with m_isfirst set, so the next play or Next press is handled as
            // the first.
            m_isfirst = true;
        });

        #region 文字更改
        btnText.onClick.AddListener(() =>
        {
            ISportText.gameObject.SetActive(true);
            if (!mode)
            {
                // textList holds one entry per JSON row of this controller, so in decomposed mode
                // the text follows the current step, while continuous mode always shows the first
                // row's text.
                ISportText.ChangeByIndex(data.textList[0].ToString());
            }
            else
            {
                ISportText.ChangeByIndex(data.textList[currentIdx].ToString());
            }
        });
        #endregion

        #region 上一个的事件
        btnPre.onClick.AddListener(() =>
        {
            if (data.decomposeEventID.Count <= 0)
                return;
            // Index 1 is the lowest a Previous press reaches: from 3 it goes to 2 and stays
            // enabled, and from 2 it goes to 1, where the button is disabled.
            if (currentIdx != 1)
                currentIdx--;
            if (currentIdx <= 1)
                btnPre.interactable = false;
            if (!btnNext.interactable)
                btnNext.interactable = true;
            if (m_isfirst)
            {
                m_isfirst = false;
            }
            CKEventManager.instance.NotifyKListener(data.decomposeEventID[currentIdx]);
            MidExaSportMgr.Inst.HideLabel();
        });
        #endregion

        #region 下一个的事件
        btnNext.onClick.AddListener(() =>
        {
            if (data.decomposeEventID.Count <= 0)
                return;

            if (m_isfirst)
            {
                // The first Next after a reset jumps to step 1, since step 0 was already fired on
                // entering the mode.
                currentIdx = 1;
                m_isfirst = false;
            }
            else
            {
                currentIdx++;
                // With 5 ids, successive presses visit 1, 2, 3 and 4, and Next is disabled on
                // reaching 4 (Count-1).
                if (currentIdx >= data.decomposeEventID.Count-1) //将最后一个事件用于计算播放完成，播放完成的时候自动播放下一个
                    btnNext.interactable = false;
            }
            if (!btnPre.interactable)
                btnPre.interactable = true;
            CKEventManager.instance.NotifyKListener(data.decomposeEventID[currentIdx]);
            MidExaSportMgr.Inst.HideLabel();
        });
        #endregion
    }

    private void OnEnable()
    {
        // Paired with the removal in OnDisable, so the handler is registered only while the panel
        // is active.
        CKEventManager.instance.getSyncListenEventManager.AddEventListener<float>(-11, AnimEndEvent);//当临床动作播放完成后恢复播放按钮状态
    }

    #region 动作播放是否结束的判断
    private void AnimEndEvent(float progess)
    {
        // Only an exact progress of 1 counts as finished; it resets the play toggle and icons to
        // the stopped look and fires the label event of the current step.
        if (progess == 1)
        {
            togPlayOrPause.IsOn = false;
            Txt_play.text = "播放";
            CKEventManager.instance.getSyncListenEventManager.EventTrigger(-10, false);
            img_play.gameObject.SetActive(true);
            img_pause.gameObject.SetActive(false);
            // labeEventID may be shorter than the step list; any exception from this lookup, such
            // as an out-of-range index, is swallowed so the reset above still holds.
            try
            {
                CKEventManager.instance.NotifyKListener(data.labeEventID[currentIdx]);
            }
            catch { }
        }
    }
    #endregion

    private void OnDisable()
    {
        // Returns the panel to continuous mode with index 0 and first play pending, so it reopens
        // in a known state.
        mode = false;
        modeText.text = "连续动作";
        m_isfirst = true;
        OcUIObj(mode);
        Txt_play.text = "播放";
        img_play.gameObject.SetActive(true);
        img_pause.gameObject.SetActive(false);
        currentIdx = 0;
        CKEventManager.instance.getSyncListenEventManager.RemoveEventListener<float>(-11, AnimEndEvent);//当临床动作播放完成后恢复播放按钮状态
    }

    public void Init(CKSportControllerData cKSportControllerData)
    {
        data = cKSportControllerData;
        mode = false;
        OcUIObj(mode);
    }

    /// <summary>
    /// 恢复控制器的状态
    /// </summary>
    private void ResetController()
    {
        // With no steps, the buttons and index are left as they were.
        if (data.decomposeEventID.Count == 0)
            return;

        currentIdx = 0;
        btnPre.interactable = false;
        btnNext.interactable = true;
        m_isfirst = true;
        Txt_play.text = "播放";
        img_play.gameObject.SetActive(true);
        img_pause.gameObject.SetActive(false);
    }

    private void OCcontroller(bool active)
    {
        // Once Start has added its listener, turning the view toggle off also fires that listener
        // if the toggle was on, restoring portrait and camera event 0.
        togView.isOn = false;
        gameObject.SetActive(active);
        ISportText.gameObject.SetActive(false);
    }

    /// <summary>
    /// IOcInterface entry point called by MidExaSportMgr.OCMainPage; it also closes the text popup.
    /// </summary>
    public void OcResponse(bool value)
    {
        OCcontroller(value);
    }

    void OcUIObj(bool active)
    {
        btnPre.gameObject.SetActive(active);
        btnNext.gameObject.SetActive(active);
        togPlayOrPause.gameObject.SetActive(!active);
    }

    void OnDestroy()
    {
        CKEventManager.instance.getSyncListenEventManager.RemoveEventListener<float>(-11, AnimEndEvent);//当临床动作播放完成后恢复播放按钮状态
    }

}

#region Data
/// <summary>
/// 多媒体数据
/// </summary>
[System.Serializable]
public class CKSportControllerData : CKUIBase
{
    /// <summary>
    /// Fired in order by the previous/next buttons; index 0 also starts continuous playback.
    /// </summary>
    public List<int> decomposeEventID;
    /// <summary>
    /// Indexed by currentIdx when an animation reports that it has finished.
    /// </summary>
    public List<int> labeEventID;
    /// <summary>
    /// Index 0 is used for portrait and index 1 for landscape.
    /// </summary>
    public List<int> cameraEventID;
    /// <summary>
    /// One text per JSON row sharing this controller's id, in row order.
    /// </summary>
    public List<string> textList = new List<string>(8);
}
#endregion
