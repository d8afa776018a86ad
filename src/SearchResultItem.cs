/*
 * Shows one search result row and handles its click. Init stores the CSearchInfo and fills the
 * texts, colour and optional background; the click handler wired in Awake reads that stored info,
 * so Init must run before the row is clicked.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class SearchResultItem : MonoBehaviour
{
    [SerializeField]
    protected Text m_KnowledegeText;
    [SerializeField]
    protected Text m_SubjectText;
    [SerializeField]
    protected Text m_SemesterText;
    [SerializeField]
    protected Text m_FreeText;
    [SerializeField]
    protected Button m_Button;
    [SerializeField]
    protected Image m_Img_FreeBg;
    [SerializeField]
    protected Sprite[] m_FreeSprites;

    public Transform cachedTrasnform { get; private set; }

    [SerializeField]
    protected Color[] m_FreeColor;

    private CSearchInfo info;

    private void Awake()
    {
        cachedTrasnform = transform;
        m_Button = m_Button != null ? m_Button : GetComponentInChildren<Button>();
        // Added once per instance, so reusing the row through Init does not accumulate handlers.
        m_Button.onClick.AddListener(delegate ()
        {
            // Free items set the current knowledge and book on CUserInfoManager and mark the entry
            // as coming from search; the row then raises event 3001 with the knowledge id and
            // records the visit.
            if (info.m_Free)
            {
                CUserInfoManager.instance.m_CurrKID = info.m_KId;
                CUserInfoManager.instance.m_CurrKnowledgeName = info.m_KName;
                CUserInfoManager.instance.m_CurrBID = info.m_BookId;
                CUserInfoManager.instance.m_RecordEnterKnowledgeType = eRecordEnterKnowledgeType.eSearch;
                Singleton<EventMgr>.GetInst().EventTrigger<int>(3001, info.m_KId);

                DataRecordPoint.GetInst().StartRecord(eDataRecordPageType.知识点界面, "搜索进入知识点_" + info.m_KName, info.m_KId, true);
            }
            else  //付费课程
            {             
                // When logged in, a paid item pushes CatalogPanel for its book, then fills the
                // remind info with a buy prompt and pushes RemindPanel; otherwise it only sets a
                // login prompt and pushes RemindPanel.
                if (CUserInfoManager.instance.m_LoginStatus)  //已登陆跳转购买页面
                {
                    CUserInfoManager.instance.m_CurrBID = info.m_BookId;
                    UIMgr.GetInst().PushPanel("CatalogPanel", true);
                    CUserInfoManager.instance.m_RemindInfo.m_RemindType = eRemindType.eBuy;
                    CUserInfoManager.instance.m_RemindInfo.m_Content = "该知识的内容为付费内容\n请先购买课本";
                    UIMgr.GetInst().PushPanel("RemindPanel");
                }
                else  //未登陆跳转登陆界面
                {
                    CUserInfoManager.instance.m_RemindInfo.m_RemindType = eRemindType.eLogin;
                    CUserInfoManager.instance.m_RemindInfo.m_Content = "该知识的内容为付费内容\n请先登陆";
                    UIMgr.GetInst().PushPanel("RemindPanel");
                }
            }
        });
    }

    public void Init(CSearchInfo searchInfo)
    {
        info = searchInfo;

        // The name passes through SubstringAddEndStr with 15 and "..." so long names fit the row.
        m_KnowledegeText.text = info.m_KName.SubstringAddEndStr(15, "...");
        m_SubjectText.text = info.m_CategoryName;
        m_SemesterText.text = info.m_SemesterName;
        m_FreeText.text = info.m_Free ? "免费课程" : "付费课程";
        // Index 0 of m_FreeColor and m_FreeSprites serves free items and index 1 paid ones, so
        // each needs two entries; the sprite is skipped when no background image is assigned.
        m_FreeText.color = info.m_Free ? m_FreeColor[0] : m_FreeColor[1];
        if(m_Img_FreeBg != null)
        {
            m_Img_FreeBg.sprite = info.m_Free ? m_FreeSprites[0] : m_FreeSprites[1];
        }
    }
}
