/*
 * Drives one button in a generated list. Start hooks the Button's click to send the event ID from
 * the stored ListButtonInfo to CKEventManager. InitButton stores that info and sets the caption of
 * the first child Text from a fixed table keyed by the info's image name. The click handler reads
 * the info only when clicked, so InitButton may run before or after Start but must have run before
 * the first click.
 */
using UnityEngine;
using UnityEngine.UI;

public class CKListButton : MonoBehaviour
{
    public Button m_Button;//按钮

    public Image m_BG;

    public Image m_Icon;

    Sprite m_BGSprite;

    Sprite m_IconSprite;

    /// <summary>
    /// Set only by InitButton; null until then, and read by the click handler each time it fires.
    /// </summary>
    ListButtonInfo m_ListButtonInfo;//按钮信息


    // Use this for initialization
    void Start()
    {
        // Without an assigned Button no listener is added, and the object only shows its caption.
        if (m_Button != null)
        {
            // The delegate reads the field at click time, so a later InitButton call changes which
            // event ID is sent without re-registering.
            m_Button.onClick.AddListener(delegate () {
                CKEventManager.instance.NotifyKListener(m_ListButtonInfo.m_nEventID);
            });
        }

    }

    /// <summary>
    /// 初始化按钮
    /// </summary>
    /// <param name="url"></param>
    public void InitButton(string url,ListButtonInfo info)
    {
        m_ListButtonInfo = info;
        // Only the first Text found on this object or its children receives a caption; without
        // one, InitButton just stores the info.
        Text text = GetComponentInChildren<Text>();
        if (text != null)
        {
            // Image names not listed leave the existing text unchanged; different names can share
            // a caption, e.g. "CHE_btn_sec_back_0" and "GEO_btn_back" both get the same back
            // caption.
            switch (m_ListButtonInfo.m_strImageName)
            {
                case "CHE_btn_first_exercise":
                    text.text = "中考习题";
                    break;
                case "CHE_btn_first_induction":
                    text.text = "知识点归纳";
                    break;
                case "CHE_btn_first_length":
                    text.text = "古代长度单位";
                    break;
                case "CHE_btn_first_start":
                    text.text = "开始实验";
                    break;
                case "CHE_btn_sec_analysis_0":
                    text.text = "分析总结";
                    break;
                case "CHE_btn_sec_back_0":
                    text.text = "返回";
                    break;
                case "CHE_btn_sec_contents_0":
                    text.text = "知识点目录";
                    break;
                case "CHE_btn_sec_device_0":
                    text.text = "实验装置";
                    break;
                case "CHE_btn_sec_explore_0":
                    text.text = "探究";
                    break;
                case "CHE_btn_sec_next_0":
                    text.text = "下一步";
                    break;
                case "CHE_btn_sec_phenomenon_0":
                    text.text = "实验现象";
                    break;
                case "CHE_btn_sec_points_0":
                    text.text = "知识要点";
                    break;
                case "CHE_btn_sec_prompt_0":
                    text.text = "操作提示";
                    break;
                case "CHE_btn_sec_reset_0":
                    text.text = "重置";
                    break;
                case "CHE_btn_sec_step_0":
                    text.text = "实验步骤";
                    break;
                case "CHE_btn_sec_teacher_0":
                    text.text = "名师点拔";
                    break;
                case "CHE_btn_sec_test_0":
                    text.text = "气体检验";
                    break;

                case "GEO_btn_answer":
                    text.text = "解答";
                    break;
                case "GEO_btn_back":
                    text.text = "返回";
                    break;
                case "GEO_btn_break":
                    text.text = "分解";
                    break;
                case "GEO_btn_play":
                    text.text = "播放";
                    break;
                case "GEO_btn_problem":
                    text.text = "问题";
                    break;
                case "GEO_btn_reset":
                    text.text = "重置";
                    break;
                case "GEO_btn_video":
                    text.text = "视频";
                    break;
            }
        }
    }
}
