/*
 * Creates audio prefab instances from Resources as children of this object and keeps them in
 * m_AudioTargets. All later pause, play, seek, stop and clear calls act on that list. Each
 * instance is set up through CKAudio.InitKAudio. The Sports and Physics variants also download the
 * clip for info.m_id straight away. The callback passed to each create method runs at once with
 * the new object, before any download has finished. MainAudio and Quiet both scan the list for a
 * source that is playing.
 */
using System.Collections.Generic;
using UnityEngine;

public class CKAudioManager : MonoBehaviour
{
    /// <summary>
    /// 创建音频资源
    /// </summary>
    public void CreateAudioSoure(CKAudioInfo info, System.Action<GameObject> callback)
    {
        // An empty path is logged and replaced with the default CKAudio prefab path, so the
        // Resources.Load below still has a prefab to instantiate.
        if (info.path.Length <= 0)
        {
            DebugHelper.LogError("CreateAudioSoure Path Is Null!");
            info.path = "K/Audio/CKAudio";
        }

        GameObject obj = (GameObject)UIHelper.AddChild((GameObject)Resources.Load(info.path, typeof(GameObject)), this.gameObject);
        obj.GetComponent<CKAudio>().InitKAudio(info);
        m_AudioTargets.Add(obj);

        // The instance starts with its AudioSource disabled; OCAllaudios or CKAudio.OcResponse
        // enable it later.
        obj.GetComponent<AudioSource>().enabled = false;
        obj.SetActive(true);
        if (callback != null)
        {
            callback(obj);
        }
    }

    /// <summary>
    /// Every instance made by any create method, in creation order. ClearAudio empties it.
    /// </summary>
    private List<GameObject> m_AudioTargets = new List<GameObject>();

    public void ChangeAduioType(bool isOpen)
    {
        Debug.Log("ChangeAduioType " + isOpen + " " + m_AudioTargets.Count);

        for (int i = 0, length = m_AudioTargets.Count; i < length; i++)
        {
            var audioSource = m_AudioTargets[i].GetComponent<AudioSource>();
            // Pause keeps the playback position, so a later Play in this method resumes from
            // there.
            if (isOpen == false)
            {
                audioSource.Pause();
                Debug.Log("audioSource.Pause(); ");
            }
            else
            {
                audioSource.Play();
                Debug.Log("audioSource.Play(); ");
            }
        }
    }

    public void OCAllaudios(bool enable)
    {
        for (int i = 0; i < m_AudioTargets.Count; i++)
        {
            m_AudioTargets[i].GetComponent<AudioSource>().enabled=enable;
        }
    }

    /// <summary>
    /// Seeks every source that has a clip to a fraction of its clip length. For example, a 20 s
    /// clip with timeRate 0.25 goes to 5 s. With isActived true, inactive objects are skipped.
    /// </summary>
    public void ChangeAudioTime(float timeRate, bool isActived = false)
    {
        for (int i = 0, length = m_AudioTargets.Count; i < length; i++)
        {
            var audioSource = m_AudioTargets[i].GetComponent<AudioSource>();
            if (audioSource.clip == null)
                continue;
            if (isActived == false || audioSource.gameObject.activeSelf == true)
                audioSource.time = audioSource.clip.length * timeRate;
        }
    }

    /// <summary>
    /// Same as ChangeAudioTime, but with an absolute time in seconds instead of a fraction.
    /// </summary>
    public void ChangeAudioTime_RealTime(float time, bool isActived = false)
    {
        for (int i = 0, length = m_AudioTargets.Count; i < length; i++)
        {
            var audioSource = m_AudioTargets[i].GetComponent<AudioSource>();
            if (audioSource.clip == null)
                continue;
            if (isActived == false || audioSource.gameObject.activeSelf == true)
                audioSource.time = time;
        }
    }

    public void ToggleAudio(bool toggle)
    {
        Debug.Log("ChangeAduioType " + toggle + " " + m_AudioTargets.Count);

        for (int i = 0, length = m_AudioTargets.Count; i < length; i++)
        {
            var audioSource = m_AudioTargets[i].GetComponent<AudioSource>();
            // Stop resets playback to the start, unlike the Pause used in ChangeAduioType.
            if (toggle == false)
            {
                audioSource.Stop();
                Debug.Log("audioSource.Stop(); " + audioSource.volume);
            }
            else
            {
                audioSource.Play();
                Debug.Log("audioSource.Play(); " + audioSource.volume);
            }
        }
    }

    /// <summary>
    /// 主音频
    /// </summary>
    public AudioSource MainAudio
    {
        get
        {
            // Returns the first playing source in creation order, or null when none is playing.
            for (int i = 0, length = m_AudioTargets.Count; i < length; i++)
            {
                var audioSource = m_AudioTargets[i].GetComponent<AudioSource>();

                if (audioSource != null && audioSource.isPlaying)
                    return audioSource;
            }
            return null;
        }
    }

    /// <summary>
    /// 解说是否没有（静默）
    /// </summary>
    public bool Quiet
    {
        get
        {
            // True when no tracked source is playing, including when the list is empty.
            for (int i = 0, length = m_AudioTargets.Count; i < length; i++)
            {
                var audioSource = m_AudioTargets[i].GetComponent<AudioSource>();
                if (audioSource != null && audioSource.isPlaying)
                    return false;
            }
            return true;
        }
    }

    public void ClearAudio()
    {
        // Destroys every instance and then clears the list, so no destroyed object stays tracked.
        for (int i = m_AudioTargets.Count - 1; i >= 0; i--)
        {
            GameObject.Destroy(m_AudioTargets[i]);
        }
        m_AudioTargets.Clear();
    }

    /// <summary>
    /// 创建音频资源
    /// </summary>
    public void CreateAudioSoureForSports(CKAudioInfo info, int audioId, System.Action<GameObject> callback)
    {
        GameObject obj = (GameObject)UIHelper.AddChild((GameObject)Resources.Load(info.path, typeof(GameObject)), this.gameObject);
        obj.GetComponent<CKAudio>().InitKAudio(info);
        m_AudioTargets.Add(obj);
        obj.SetActive(true);
        if (obj.GetComponent<AudioSource>() != null)
        {
            // Downloads the clip for info.m_id even when that is not audioId, so every instance
            // gets its clip set.
            NetworkMgr.GetInst().GetAudioClip(info.m_AudioClips[info.m_id], (isSuccee, msg, clip) =>
            {
                clip.name = GetAudioClipsName(info.m_AudioClips[info.m_id]);
                obj.GetComponent<AudioSource>().clip = clip;
                Debug.Log("clone.GetComponent<AudioSource>().clip = clip;");
                // Only the instance whose id matches audioId, with auto on and voice open, is
                // enabled and played; every other instance is disabled.
                if (info.m_id == audioId && info.m_isAuto && CUserInfoManager.instance.IsOpenVoice)
                {
                    obj.GetComponent<AudioSource>().enabled = true;
                    obj.GetComponent<AudioSource>().Play();
                    Debug.Log("clone.GetComponent<AudioSource>().Play();");
                }
                else
                {
                    obj.GetComponent<AudioSource>().enabled = false;
                }
            }, AudioType.OGGVORBIS);
        }


        if (callback != null)
        {
            callback(obj);
        }
    }


    string GetAudioClipsName(string url)
    {
        var temp = url.Split('/');
        return temp[temp.Length - 1].Split('.')[0];
    }


    public void CreateAudioSoureForPhysics(CKAudioInfo info, System.Action<GameObject> callback)
    {
        GameObject obj = (GameObject)UIHelper.AddChild((GameObject)Resources.Load(info.path, typeof(GameObject)), this.gameObject);
        obj.GetComponent<CKAudio>().InitKAudio(info);
        m_AudioTargets.Add(obj);
        obj.SetActive(true);
        if (obj.GetComponent<AudioSource>() != null)
        {
            NetworkMgr.GetInst().GetAudioClip(info.m_AudioClips[info.m_id], (isSuccee, msg, clip) =>
            {
                // A Unity object destroyed before the download finishes, for example by
                // ClearAudio, compares equal to null, so the late clip is dropped.
                if (obj == null)
                {
                    return;
                }
                clip.name = GetAudioClipsName(info.m_AudioClips[info.m_id]);
                // Sets the clip without playing it, so playback is left to CKAudio's events or the
                // manager's methods.
                obj.GetComponent<AudioSource>().clip = clip;
                Debug.Log("clone.GetComponent<AudioSource>().clip = clip;");
            }, AudioType.OGGVORBIS);
        }

        if (callback != null)
        {
            callback(obj);
        }
    }

}
