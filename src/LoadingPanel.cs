/*
 * Drives a loading panel whose slider creeps toward a progress target supplied by events, with a
 * cycling sprite animation and an optional download-size label. Listeners for 6000 (close), 6001
 * (progress and flag) and 6002 ("current|max" text) are registered in Awake and removed in
 * OnDestroy, while the 112 listener lives only between OnEnter and OnExit. Update raises the
 * slider by 0.01 per frame up to the target; when full it may raise event 3002, and it exits once
 * 112 has arrived. OnEnter resets this state, so the panel can be shown again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 加载面板
/// </summary>
public class LoadingPanel : BasePanel
{
    public Slider m_Slider;
    public Text DownLoad;
    public Image AnimImg;
    public Sprite[] AnimSprites;
    private int imgIndex = -1;
    private float animSpeed = 0.2f;
    private float m_currValue;
    private float m_targetValue;
    private bool isEnterKnowledge = false;
    private bool isLoadingFinish = false;
    private bool isKCameraOpen = false;
    /// <summary>
    /// Keeps event 3002 to one firing per OnEnter.
    /// </summary>
    private bool isKnowledgeTriggered = false;

    protected override void Awake()
    {
        base.Awake();
        AddEvent();
        if (DownLoad != null)
        {
            DownLoad.gameObject.SetActive(false);
            DownLoad.text = "";
        }
        m_Slider.value = 0;
    }

    private void AddEvent()
    {
        Singleton<EventMgr>.GetInst().AddEventListener(6000, CloseWindow);
        Singleton<EventMgr>.GetInst().AddEventListener<float,bool>(6001, UpdateProgress);
        Singleton<EventMgr>.GetInst().AddEventListener<string>(6002, UpdateProgressText);
    }

    public override void OnEnter()
    {
        base.OnEnter();
        m_currValue = 0;
        m_targetValue = 0;
        isEnterKnowledge = false;
        m_Slider.value = 0;
        DownLoad.text = "";
        isLoadingFinish = false;

        imgIndex = 0;
        // Invoked by method name every 0.2 seconds, so renaming PlayImgAnimation stops the
        // animation without a compile error.
        InvokeRepeating("PlayImgAnimation", 0f, animSpeed);

        isKCameraOpen = false;
        isKnowledgeTriggered = false;
        Singleton<EventMgr>.GetInst().AddEventListener(112, KCameraOpen);
    }

    public override void OnExit()
    {
        base.OnExit();
        isLoadingFinish = true;
        // Cancels every pending Invoke on this component, which ends the sprite animation.
        CancelInvoke();
        Singleton<EventMgr>.GetInst().RemoveEventListener(112, KCameraOpen);
    }

    private void OnDestroy()
    {
        Singleton<EventMgr>.GetInst().RemoveEventListener(6000, CloseWindow);
        Singleton<EventMgr>.GetInst().RemoveEventListener<float,bool>(6001, UpdateProgress);
        Singleton<EventMgr>.GetInst().RemoveEventListener<string>(6002, UpdateProgressText);
    }

    private void PlayImgAnimation()
    {
        AnimImg.sprite = AnimSprites[imgIndex];
        imgIndex++;
        // Wraps back to the first sprite; AnimSprites must not be empty.
        if (imgIndex >= AnimSprites.Length)
        {
            imgIndex = 0;
        }
    }

    private void CloseWindow()
    {
        OnExit();
    }

    private void UpdateProgress(float currentValue, bool isEnterKnowledge_)
    {
        isEnterKnowledge = isEnterKnowledge_;
        // The target only rises, so a lower or repeated value is ignored and the bar never moves
        // back within one entry; the flag is stored either way.
        if (m_targetValue < currentValue)
        {
            m_currValue = m_Slider.value;
            m_targetValue = currentValue;
        }
    }

    private void UpdateProgressText(string strValue)
    {
        if (string.IsNullOrEmpty(strValue))
        {
            if (DownLoad.gameObject.activeSelf)
            {
                DownLoad.gameObject.SetActive(false);
            }
        }
        else if (DownLoad != null && !string.IsNullOrEmpty(strValue) && strValue.IndexOf("|") > -1)
        {
            if (!DownLoad.gameObject.activeSelf)
            {
                DownLoad.gameObject.SetActive(true);
            }
            string[] temp = strValue.Split('|');
            // Expects "current|max" with numbers that float.Parse accepts; other text throws. A
            // max of 0 or less (nothing, or under 1K, to download) counts as done.
            float fSizeCur = float.Parse(temp[0].Trim());
            float fSizeMax = float.Parse(temp[1].Trim());
            if (fSizeMax <= 0)
            {
                UpdateProgress(1, true);
                return;
            }
            if (fSizeCur > fSizeMax)
            {
                fSizeCur = fSizeMax;
            }
            // E.g. "512|2048" gives progress 0.25; because max is above 1024, both numbers are
            // shown divided by 1024, so the label reads 0.50M/2.00M.
            UpdateProgress(fSizeCur / fSizeMax, true);
            if (fSizeMax > 1024)
            {
                fSizeCur = fSizeCur / 1024;
                fSizeMax = fSizeMax / 1024;
                DownLoad.text = string.Format("下载中 {0:F2}M/{1:F2}M", fSizeCur, fSizeMax);
            }
            else
            {
                // At 1024 or less the values are truncated to whole numbers, e.g. "300.7|800"
                // shows 300K/800K.
                DownLoad.text = string.Format("下载中 {0}K/{1}K", (int)fSizeCur, (int)fSizeMax);
            }
        }
    }

    private void KCameraOpen()
    {
        isKCameraOpen = true;
    }
    
    void Update ()
    {
        if (isLoadingFinish)
        {
            return;
        }
        // Reading the slider back each frame means each 0.01 step starts from wherever the slider
        // is, so going from 0 to 1 takes about 100 frames.
        m_currValue = m_Slider.value;
        if (m_currValue <= m_targetValue)
        {
            m_currValue += 0.01f;
            // The panel closes only once the slider is full and event 112 has arrived; event 3002
            // fires once as well when the knowledge flag is set and the type is not "0".
            if (m_currValue >= 1)
            {
                m_currValue = 1;
                //尝试进入知识库
                if (isEnterKnowledge&& !isKnowledgeTriggered && CUserInfoManager.instance.m_nCurrKnowledgeType != "0")
                {
                    isKnowledgeTriggered = true;
                    Singleton<EventMgr>.GetInst().EventTrigger(3002, 1);
                }
                // Without event 112 the slider stays at 1 and this branch runs again every frame
                // until 112 arrives.
                if (isKCameraOpen)
                {
                    OnExit();
                }
            }
            m_Slider.value = m_currValue;
        }
    }
}
