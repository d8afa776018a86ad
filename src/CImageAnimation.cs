/*
 * Plays a frame-by-frame sprite animation on an Image. The animation is chosen by id from
 * m_KImageAnimationInfo whenever CKEventManager raises its K event. ChangeImageAnimation picks the
 * entry, works out the seconds per frame and resets the frame index. Update then advances one
 * frame each time that interval passes and stops once the index reaches the entry's frame count.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CImageAnimation : MonoBehaviour
{
    public Image m_Image;
    public RectTransform m_Target;
    public Dictionary<int, CKImageAnimationInfo> m_KImageAnimationInfo = new Dictionary<int, CKImageAnimationInfo>();
    private int m_nMaxTime = 0;
    private float m_fAveTime = 0;
    private bool isPlay = false;
    private float m_fCurrTime = 0;
    private CKImageAnimationInfo m_CurrInfo;
    /// <summary>
    /// Starts at -1 so that the first tick in Update moves it to frame 0.
    /// </summary>
    private int m_nTime = -1;

    void Start()
    {
        CKEventManager.instance.AddKEvent(ChangeImageAnimation);
    }

    private void OnDestroy()
    {
        CKEventManager.instance.RemoveKEvent(ChangeImageAnimation);
    }

    // Update is called once per frame
    void Update()
    {
        if (isPlay)
        {
            m_fCurrTime += Time.deltaTime;
            // At most one frame advances per Update, and the time left over past the interval is
            // dropped rather than carried forward.
            if (m_fCurrTime > m_fAveTime)
            {
                m_fCurrTime = 0;
                m_nTime += 1;
                if (m_Image != null)
                {
                    m_Image.sprite = m_CurrInfo.GetImages(m_nTime);
                }
                m_fCurrTime = 0;
            }
            // Playback stops as soon as the index reaches m_nMaxTime, which is the entry's
            // m_Times.
            if (m_nTime >= m_nMaxTime)
            {
                isPlay = false;
            }
        }
    }

    public void InitImage()
    {

    }

    public void ChangeImageAnimation(int id)
    {
        if (m_KImageAnimationInfo.ContainsKey(id))
        {
            m_CurrInfo = m_KImageAnimationInfo[id];
            // Works out the seconds per frame through milliseconds. For example, m_TotalTime 2 and
            // m_Times 4 give 2*1000/4 = 500, then 500*0.001 = 0.5 s per frame.
            m_fAveTime = (m_KImageAnimationInfo[id].m_TotalTime * 1000 / m_KImageAnimationInfo[id].m_Times) * 0.001f;
            m_nTime = -1;
            m_nMaxTime = m_KImageAnimationInfo[id].m_Times;
            isPlay = true;
            // Moves and resizes the target rect only when one is assigned; otherwise only the
            // sprite changes.
            if (m_Target != null)
            {
                m_Target.anchoredPosition = m_KImageAnimationInfo[id].m_UIPos;
                m_Target.sizeDelta = m_KImageAnimationInfo[id].m_UIsizeDelta;
            }
        }

    }
}
