using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A lesson video screen. Each K event with an entry in the video map switches to that clip and
/// layout and plays it; the clips of a lesson video come from its asset bundle. There is no
/// decoder here, so the screen keeps only which clip it shows and whether it plays.
/// </summary>
public class CKVideo : MonoBehaviour
{
    /// <summary>
    /// The surface the clip is shown on.
    /// </summary>
    public RawImage m_Video;
    public RectTransform m_Target;

    private CKVideoInfo m_VideoInfo = new CKVideoInfo();
    private AssetBundle m_Bundle;
    private string m_CurrentClip = string.Empty;
    private bool m_IsPlaying;

    /// <summary>
    /// The clip shown now: its name in the bundle, or its address when the video has no bundle.
    /// </summary>
    public string CurrentClip
    {
        get { return m_CurrentClip; }
    }

    public bool IsPlaying
    {
        get { return m_IsPlaying; }
    }

    /// <summary>
    /// The lesson video's bundle, once it has loaded; null for a video without one.
    /// </summary>
    public AssetBundle Bundle
    {
        get { return m_Bundle; }
    }

    void Start()
    {
        CKEventManager.instance.AddKEvent(ChangeVideo);
    }

    private void OnDestroy()
    {
        CKEventManager.instance.RemoveKEvent(ChangeVideo);
    }

    private void OnDisable()
    {
        m_IsPlaying = false;
    }

    private void OnEnable()
    {
        m_IsPlaying = m_CurrentClip.Length > 0;
    }

    public void InitVideoPlayer(CKVideoInfo info)
    {
        m_VideoInfo = info;
        m_Bundle = null;
        m_CurrentClip = string.Empty;
        m_IsPlaying = false;
        if (info.m_strVideoABURL.Length > 0)
        {
            // The resolver has already asked for this bundle, so this waits on the same download.
            CKnowledgeABManager.instance.GetAssetBundle(info.m_strVideoABURL,
                CUserInfoManager.instance.m_CurrKnowledgeVersion, ab =>
                {
                    if (m_VideoInfo == info)
                    {
                        m_Bundle = ab;
                    }
                });
        }
        ChangeVideo(0);
    }

    public void ChangeVideo(int id)
    {
        if (m_VideoInfo.m_DicUIBasesMap.ContainsKey(id) && m_Target != null)
        {
            m_Target.anchoredPosition = m_VideoInfo.m_DicUIBasesMap[id].m_UIPos;
            m_Target.sizeDelta = m_VideoInfo.m_DicUIBasesMap[id].m_UIsizeDelta;
        }
        if (m_VideoInfo.m_DicVideosMap.ContainsKey(id))
        {
            m_CurrentClip = m_VideoInfo.m_DicVideosMap[id];
            m_IsPlaying = gameObject.activeInHierarchy;
        }
    }
}
