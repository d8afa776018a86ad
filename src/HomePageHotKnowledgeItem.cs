/*
 * Shows one hot-recommended knowledge point on the home page and handles a click on its learn
 * button. A free item sets the current knowledge id, book id and entry type, raises event 3001 and
 * starts a data record. A paid item opens the book's catalog and then a buy reminder for a
 * logged-in user, and raises event 111 otherwise. Init must run before any click, because the
 * handler reads the stored info.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class HomePageHotKnowledgeItem : MonoBehaviour
{
    public Text KnowledgeNameText;
    public Text GradeNameText;
    public Text SemesterNameText;
    public Text UserCountText;
    public Text FreeText;
    public Button GotoLearnBtn;

    public Image Img_GategoryIcon;
    public Image Img_FreeBg;
    public Sprite[] FreeSprites;
    public Color[] FreeColor;
    private HomePageHotKnowledgeInfo info;
    public Transform cachedTransform { get; private set; }

    void Awake()
    {
        cachedTransform = transform;
        GotoLearnBtn.onClick.AddListener(() =>
        {
            if (info.m_Free)
            {
                CUserInfoManager.instance.m_CurrKID = info.m_KnowledgeId;
                CUserInfoManager.instance.m_CurrBID = info.m_BookId;
                CUserInfoManager.instance.m_RecordEnterKnowledgeType = eRecordEnterKnowledgeType.eHome;
                Singleton<EventMgr>.GetInst().EventTrigger(3001, info.m_KnowledgeId);
                Singleton<DataRecordPoint>.GetInst().StartRecord(eDataRecordPageType.知识点界面, "热门推荐进入知识点_" + info.m_KnowledgeName, info.m_KnowledgeId, true, false);
            }
            else
            {
                if (CUserInfoManager.instance.m_LoginStatus)
                {
                    CUserInfoManager.instance.m_CurrBID = info.m_BookId;
                    MonoSingleton<UIMgr>.GetInst().PushPanel("CatalogPanel", true);
                    // The reminder type and text are set before RemindPanel is pushed. The text
                    // says the content is paid and the textbook must be bought first.
                    CUserInfoManager.instance.m_RemindInfo.m_RemindType = eRemindType.eBuy;
                    CUserInfoManager.instance.m_RemindInfo.m_Content = "该知识的内容为付费内容\n请先购买课本";
                    MonoSingleton<UIMgr>.GetInst().PushPanel("RemindPanel");
                }
                else
                {
                    Singleton<EventMgr>.GetInst().EventTrigger(111);
                }
            }
        });
    }
    void Start()
    {
    }
    public void Init(HomePageHotKnowledgeInfo hotKnowledgeInfo)
    {
        info = hotKnowledgeInfo;
        KnowledgeNameText.text = info.m_KnowledgeName.SubstringAddEndStr(10, "...", 0);
        GradeNameText.text = info.m_GradeName;
        SemesterNameText.text = info.m_SemesterName;
        UserCountText.text = string.Format("{0}正在学习", info.m_UserCount);
        FreeText.text = info.m_Free ? "免费课程" : "付费课程";
        // Both FreeColor and FreeSprites use index 0 for free and 1 for paid. FreeColor always
        // needs two entries; FreeSprites needs two only when Img_FreeBg is set.
        FreeText.color = info.m_Free ? FreeColor[0] : FreeColor[1];
        if (Img_FreeBg != null)
        {
            Img_FreeBg.sprite = info.m_Free ? FreeSprites[0] : FreeSprites[1];
        }

        //加载概念图
        if (!string.IsNullOrEmpty(info.m_CategoryName))
        {
            // With no category name the icon keeps its sprite. A name with no resource logs an
            // error.
            var sprite = GetCategorySprite(info.m_CategoryName);
            if (sprite != null)
            {
                Img_GategoryIcon.sprite = sprite;
            }
            else
            {
                Debug.LogError("has no CategoryIcon :" + info.m_CategoryName);
            }
        }
    }

    private Sprite GetCategorySprite(string categoryName)
    {
        // Category icons load from Resources under UI/ClassIcon/.
        return Resources.Load<Sprite>("UI/ClassIcon/" + categoryName);
    }
}
