/*
 * Shows one recommended search result, trimmed to 12 characters by SubstringAddEndStr. A click
 * raises OnRecomSearchClick with the stored info, so Init must run first or the event carries
 * null.
 */
using UnityEngine;
using UnityEngine.UI;

public class RecomItem : MonoBehaviour {

    public Text m_KnowledgeText;
    public RectTransform Container;

    private Button m_Btn;
    private CSearchInfo m_info;
    private void Awake()
    {
        m_Btn = GetComponent<Button>();
        m_Btn.onClick.AddListener(() =>
        {
            Singleton<EventMgr>.GetInst().EventTrigger<CSearchInfo>(EventTypeEnum.OnRecomSearchClick.GetHashCode(),m_info);
        });
    }
    
    /// <summary>
    /// 模块主题及知识点搜索结果项
    /// </summary>
    /// <param name="info"></param>
    public void Init(CSearchInfo info)
    {
        m_info = info;
        m_KnowledgeText.text = m_info.m_KName.SubstringAddEndStr(12);
    }
}
