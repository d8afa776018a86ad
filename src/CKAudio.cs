/*
 * Switches an AudioSource between clips by id when CKEventManager raises its K event. Each clip is
 * downloaded once from the URL that CKAudioInfo gives for that id and is then cached by id. Auto
 * sources play as soon as a clip is set, if voice is on. Other sources also listen for the K audio
 * event and only play when that event asks them to.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class CKAudio : MonoBehaviour,IOcInterface
{
    public AudioSource m_Source;
    public Dictionary<int, AudioClip> m_AudioClips = new Dictionary<int, AudioClip>();
    private CKAudioInfo m_AudioInfo = new CKAudioInfo();
    private bool m_currClipAuto=false;
    //初始化
    public void InitKAudio(CKAudioInfo info)
    {
        // Must run before Start, because Start and OnDestroy both read m_isAuto to decide whether
        // to subscribe PlayAudio. CKAudioManager calls it right after instantiating the object.
        m_AudioInfo = info;
    }

    private void Start()
    {
        CKEventManager.instance.AddKEvent(ChangeAudio);
        if (!m_AudioInfo.m_isAuto)
        {
            CKEventManager.instance.AddKAudioEvent(PlayAudio);
        }
    }

    private void OnDestroy()
    {
        CKEventManager.instance.RemoveKEvent(ChangeAudio);
        // Mirrors the check in Start so that the unsubscribe matches the subscribe, as long as
        // m_isAuto has not changed in between.
        if (!m_AudioInfo.m_isAuto)
        {
            CKEventManager.instance.RemoveKAudioEvent(PlayAudio);
        }
    }

    /// <summary>
    /// 更换音频
    /// </summary>
    private void ChangeAudio(int id)
    {
        // A cache miss starts an OGG download for the id's URL. A hit reuses the stored clip at
        // once.
        if (!m_AudioClips.ContainsKey(id))
        {
            if (m_AudioInfo.m_AudioClips.ContainsKey(id))
            {
                NetworkMgr.GetInst().GetAudioClip(m_AudioInfo.m_AudioClips[id], (isSuccess, msg, clip) =>
                {
                    if (clip != null && m_Source != null)
                    {
                        clip.name = GetAudioClipsName(m_AudioInfo.m_AudioClips[id]);
                        // Checked again inside the callback, because two requests for the same id
                        // can both finish before either one has cached its clip.
                        if (!m_AudioClips.ContainsKey(id))
                        {
                            m_AudioClips.Add(id, clip);
                        }
                        m_Source.clip = clip;
                        if (m_AudioInfo.m_isAuto && m_Source.clip != null && CUserInfoManager.instance.IsOpenVoice)
                        {
                            m_Source.Play();
                        }
                    }
                    else
                    {
                        DebugHelper.LogError("ChangeAudio------(3)>音频加载失败：" + m_AudioInfo.m_AudioClips[id]);
                    }
                }, AudioType.OGGVORBIS);
            }
        }
        else
        {
            m_Source.clip = m_AudioClips[id];
            if (m_AudioInfo.m_isAuto && m_Source.clip != null && CUserInfoManager.instance.IsOpenVoice)
            {
                m_Source.Play();
            }
        }
    }

    private void PlayAudio()
    {
        if (m_Source != null && m_Source.clip != null && CUserInfoManager.instance.IsOpenVoice)
        {
            // Rewinds so that each audio event replays the clip from the start.
            m_Source.time = 0;
            m_Source.Play();
        }
    }

    string GetAudioClipsName(string url)
    {
        // Keeps the last path segment up to its first dot. For example, "a/b/voice.ogg" gives
        // "voice".
        var temp = url.Split('/');
        return temp[temp.Length - 1].Split('.')[0];
    }

    public void OcResponse(bool isOC)
    {
        // Enables or disables only the AudioSource component; the GameObject stays active.
        m_Source.enabled = isOC;
    }
}
