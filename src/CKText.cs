/*
 * Shows a text panel whose body, title and layout switch by integer id, using a CKTextInfo that
 * maps ids to tips and UI placement. ChangeText is registered with CKEventManager in Start, so
 * each notification selects a new id. InitText loads new info and applies defaults, and
 * OnTextChange lets others react to layout changes. A separate Sports path sets only the body
 * text.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CKText : MonoBehaviour {
    /// <summary>
    /// Text组件
    /// </summary>
    public Text m_Text;
    /// <summary>
    /// 标题
    /// </summary>
    [SerializeField]
    private Text m_Title;
    /// <summary>
    /// UI 目标
    /// </summary>
    public RectTransform m_Target;

    /// <summary>
    /// 检测文字标识
    /// </summary>
    private bool m_IsDefault = true;

    /// <summary>
    /// 当前模型ID
    /// </summary>
    private Dictionary<int, CKTextInfo> m_TextInfos = new Dictionary<int, CKTextInfo>();

    private CKTextInfo m_info = new CKTextInfo();

    /// <summary>
    /// 当前Id索引
    /// </summary>
    private int m_currentId = -1;

    public UnityEngine.Events.UnityAction  OnTextChange;

    void Start()
    {
        // Unregistered in OnDestroy, so the event manager holds no handler on a destroyed panel.
        CKEventManager.instance.AddKEvent(ChangeText);
    }

    void OnDestroy()
    {
        CKEventManager.instance.RemoveKEvent(ChangeText);
    }

    public void SetSize(float x,float y)
    {
        RectTransform rectTransform = m_Text.GetComponent<RectTransform>();
        if(rectTransform != null)
        {
            Vector2 currVector2 = rectTransform.sizeDelta;
            // Non-positive values leave that dimension unchanged. For example, SetSize(300, 0)
            // sets the width to 300 and keeps the current height.
            if (x > 0)
            {
                currVector2.x = x;
            }
            if (y > 0)
            {
                currVector2.y = y;
            }
            rectTransform.sizeDelta = currVector2;
        }
    }

    /// <summary>
    /// 文字面板信息
    /// </summary>
    public CKTextInfo TextInfo {
        get {
            return m_info;
        }
    }

    public int CurrentId
    {
        get
        {
            return m_currentId;
        }
    }
    /// <summary>
    /// 初始化文字面板
    /// </summary>
    /// <param name="info">文本信息信息</param>
    public void InitText(CKTextInfo info)
    {
        m_info = info;
        // Applies id 0's text and layout first, then the default text overwrites the body. After
        // init the body therefore shows the default even when id 0 has its own tip, while id 0's
        // title and layout stay.
        ChangeText(0);
        m_Text.text = info.GetDefaultText;
        m_IsDefault = true;

        if (m_Target != null)
        {
            //黑板和实验结果写在CKContent下，需特殊处理
            if(m_Target.name.Equals("blackboard") || m_Target.name.Equals("ExperimentResult"))
            {
                m_Target.anchoredPosition = new Vector2(40, 250);
                m_Target.sizeDelta = new Vector2(500,430);
            }
            else
            {
                m_Target.anchoredPosition = info.m_UIPos;
                m_Target.sizeDelta = info.m_UIsizeDelta;
            }

        }

        // Raised on every init. ChangeText raises it only when the id has layout info and a target
        // exists.
        if(OnTextChange != null)
        {
            OnTextChange.Invoke();
        }

    }
    /// <summary>
    /// 修改文本面板
    /// </summary>
    /// <param name="id"></param>
    public void ChangeText(int id)
    {
        // Recorded even when the id has no entry in either map, so CurrentId can name an id that
        // changed nothing.
        m_currentId = id;
        if (m_info.m_DicTipsMap.ContainsKey(id))
        {
            // The text object is hidden while its contents and title change, then shown again.
            m_Text.gameObject.SetActive(false);
            m_Text.text = m_info.GetText(id);
            // Turns literal backslash-n pairs in the stored text into real line breaks.
            m_Text.text = m_Text.text.Replace("\\n", "\n");
            if(m_Title != null)
            {
                // An empty title hides the title object rather than showing a blank one.
                if(m_info.GetTitle(id).Length > 0)
                {
                    m_Title.gameObject.SetActive(true);
                    m_Title.text = m_info.GetTitle(id);
                }
                else
                {
                    m_Title.gameObject.SetActive(false);
                }
                
            }

            m_Text.gameObject.SetActive(true);
        }

        if (m_info.m_DicUIInfos.ContainsKey(id))
        {
            if (m_Target != null)
            {
                //黑板和实验结果写在CKContent下，需特殊处理
                if (m_Target.name.Equals("blackboard") || m_Target.name.Equals("ExperimentResult"))
                {
                    // Expects these targets to have at least one child with a RectTransform.
                    m_Target.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition = m_info.GetUIBaseInfo(id).m_UIPos;
                    m_Target.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta = m_info.GetUIBaseInfo(id).m_UIsizeDelta;
                }
                else
                {
                    m_Target.anchoredPosition = m_info.GetUIBaseInfo(id).m_UIPos;
                    m_Target.sizeDelta = m_info.GetUIBaseInfo(id).m_UIsizeDelta;
                }

                if (OnTextChange != null)
                {
                    OnTextChange.Invoke();
                }

            }
        }
    }

    /// <summary>
    /// 初始化文字面板
    /// </summary>
    /// <param name="info">文本信息信息</param>
    public void InitTextForSports(CKTextInfo info)
    {
        m_info = info;
        // Unlike InitText, this applies no default text, no layout and no OnTextChange.
        ChangeTextForSports(0);
    }
    /// <summary>
    /// 修改文本面板
    /// </summary>
    /// <param name="id"></param>
    public void ChangeTextForSports(int id)
    {
        if (m_info.m_DicTipsMap.ContainsKey(id))
        {
            // The prefix is a rich-text run whose colour has zero alpha, so it takes up space
            // ahead of the text without being visible. Only the body is set; CurrentId, the title
            // and the layout are left untouched.
            m_Text.text = "<color=#FFFFFF00>----</color>" + m_info.GetText(id);
        }

    }

}
