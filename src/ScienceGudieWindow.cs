/*
 * Guide panel that shows a text and a voice clip loaded by path. Init sets the text, freezes the
 * animator and requests the clip asynchronously. Update waits for the game manager's
 * isSuccessEnterKnowleage flag, then resumes the animator, plays the clip if it has loaded and
 * clears the flag. OcResponse shows or hides the panel and raises event 3009 when showing. That
 * event, registered in Start and removed in OnDestroy, plays or pauses audio by the user's voice
 * setting.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 科学窗口引导
/// </summary>
public class ScienceGudieWindow : MonoBehaviour, IOcInterface
{
    /// <summary>
    /// 背景文本
    /// </summary>
    public Text m_text;

    /// <summary>
    /// 音效
    /// </summary>
    public AudioSource m_audioSource;

    public Animator animator;
    private void Start()
    {
        Singleton<EventMgr>.GetInst().AddEventListener(3009, IsOpenAudio);
    }

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="text"></param>
    /// <param name="audioPath"></param>
    public void Init(string text, string audioPath)
    {
        // Escaped "\n" sequences in the text become real line breaks, and a fixed rich-text span
        // is prepended.
        m_text.text = "<color=#00000000>颜色</color>" + text.Replace("\\n", "\n");
        animator.speed = 0;
        Singleton<NetworkMgr>.GetInst().GetAudioClip(audioPath, (_isSuccess, _msg, _clip) =>
        {
            if (_clip!=null)
            {
                m_audioSource.clip = _clip;
            }
        }, AudioType.OGGVORBIS);
    }
    private void Update() {

        if(CGameManager.instance.isSuccessEnterKnowleage)
        {
            Debug.LogError("CGameManager.instance.isSuccessEnterKnowleage"+CGameManager.instance.isSuccessEnterKnowleage);
            animator.speed =1;
            if (m_audioSource.clip!=null)
            {
                IsOpenAudio();
            }

            CGameManager.instance.isSuccessEnterKnowleage =false;
        }
    }
    public void OcResponse(bool vlaue)
    {
        Debug.LogError("vlaue" + vlaue);
        this.gameObject.SetActive(vlaue);
        if (vlaue)
        {
            Singleton<EventMgr>.GetInst().EventTrigger(3009);
        }
    }
    /// <summary>
    /// 打开声音
    /// </summary>
    public void IsOpenAudio()
    {
        //根据语音开关控制音频
        if (CUserInfoManager.instance.IsOpenVoice)
        {
            m_audioSource.Play();
            return;
        }

        m_audioSource.Pause();
    }

    private void OnDestroy()
    {
        Singleton<EventMgr>.GetInst().RemoveEventListener(3009, IsOpenAudio);
    }
}
