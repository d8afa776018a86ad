/*
 * Shows one textbook card on the home page. Init takes the subject and book data, loads the book
 * icon by category name and writes counts, names, progress and a free or paid label into the UI.
 * Clicking the learn button sets the stored book id as the current book and pushes the catalog
 * panel, so the click depends on Init having run first.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class HomePageBookItem : MonoBehaviour
{
    public Image SubjectImage;
    public Text SubjectShortDesText;
    public Text SubjectFullDesText;
    public Text SubjectNameText;

    public Text BookText;
    public Text GradeText;
    public Text SemesterText;
    public Text KonwledgeCountText;
    public Text StudyProgressText;
    public Slider StudyProgrssSlider;
    public Button GotoLearnBtn;
    public Text FreeText;
    public Color FreeColor;
    public Color PayColor;

    private CSubjectInfo subjectInfo;
    private HomePageBookInfo bookInfo;
    public RectTransform cachedRactTrans { get; private set; }

    void Awake()
    {
        cachedRactTrans = GetComponent<RectTransform>();
        if (GotoLearnBtn != null)
        {
            GotoLearnBtn.onClick.AddListener(() => 
            {
                CUserInfoManager.instance.m_CurrBID = bookInfo.m_BookId;
                MonoSingleton<UIMgr>.GetInst().PushPanel("CatalogPanel");
            });
        }
    }

    public void Init(CSubjectInfo sInfo, HomePageBookInfo bInfo)
    {
        // If either argument is null, Init logs an error and leaves the card as it was, including
        // any earlier data.
        if (sInfo == null)
        {
            Debug.LogError("sInfo is null!");
            return;
        }

        if (bInfo == null)
        {
            Debug.LogError("bInfo is null!");
            return;
        }

        subjectInfo = sInfo;
        bookInfo = bInfo;

        // Without a category name the image keeps its current sprite. A name with no matching
        // resource logs an error instead.
        if (!string.IsNullOrEmpty(bookInfo.m_CategoryName))
        {
            var sprite = GetBookSprite(bookInfo.m_CategoryName);
            if (sprite != null)
            {
                SubjectImage.sprite = sprite;
            }
            else
            {
                Debug.LogError("has no BookIcon :" + bookInfo.m_CategoryName);
            }
        }

        // The labels read "{0} textbooks in total" and "contains {0} knowledge points".
        SubjectShortDesText.text = string.Format("共{0}本课本", subjectInfo.m_BookCount); ;
        SubjectFullDesText.text = string.Format("包含{0}个知识点", subjectInfo.m_KnowledgeCount);
        SubjectNameText.text = subjectInfo.m_strSubjectName;

        BookText.text = bookInfo.m_BookName;
        GradeText.text = bookInfo.m_GradeName;
        SemesterText.text = bookInfo.m_SemesterName;
        KonwledgeCountText.text = string.Format("知识点：{0}", bookInfo.m_KPointCount);
        // Shows learned over total: 3 learned of 12 points reads "学习进度：3/12". The slider value
        // comes from GetStudyProgress.
        StudyProgressText.text = string.Format("学习进度：{0}/{1}", bookInfo.m_LearnigCount, bookInfo.m_KPointCount);
        StudyProgrssSlider.value = bookInfo.GetStudyProgress();
        // The label reads "free course" or "paid course", coloured with FreeColor or PayColor.
        FreeText.text = bookInfo.m_Free ? "免费课程" : "付费课程";
        FreeText.color = bookInfo.m_Free?FreeColor:PayColor;

    }

    private Sprite GetBookSprite(string StrSprite)
    {
        // Loads from the Resources path UI/BookIcon/<category> and returns null when no sprite
        // exists there.
        return Resources.Load<Sprite>("UI/BookIcon/" + StrSprite);
    }
}
