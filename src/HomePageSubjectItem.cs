/*
 * Shows one subject button on the home page. Init stores the subject, sets its name and loads its
 * icon. A click or SelectDefault makes it the current subject, raises event 106 with its id and
 * turns on both highlight backgrounds; ResetDefualt turns them off.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class HomePageSubjectItem : MonoBehaviour
{
    public Text SubjectText;
    public Button m_Btn;
    public Image m_Bg1;
    public Image m_Bg2;

    private Image m_BtnImg;
    private CSubjectInfo m_SubjectInfo;
    public Transform cachedTransform { get; private set; }

    public int GetSubjectId()
    {
        return m_SubjectInfo.m_nSubjectID;
    }
    void Awake()
    {
        cachedTransform = transform;
        // Uses the first child Text and this object's Button when none is assigned in the
        // inspector.
        SubjectText = SubjectText != null ? SubjectText : GetComponentInChildren<Text>();
        m_Btn = m_Btn != null ? m_Btn : GetComponent<Button>();
        if (m_Btn != null)
        {
            m_Btn.onClick.AddListener(OnButtonClick);
            m_BtnImg = m_Btn.GetComponent<Image>();
        }
    }

    void Start()
    {
    }

    private void OnButtonClick()
    {
        // Negative subject ids are ignored: nothing changes and no highlight is shown.
        if(m_SubjectInfo.m_nSubjectID < 0)
        {
            return;
        }

        CUserInfoManager.instance.m_CurrSubjectID = m_SubjectInfo.m_nSubjectID;
        Singleton<EventMgr>.GetInst().EventTrigger(106, m_SubjectInfo.m_nSubjectID);
        m_Bg1.enabled = true;
        m_Bg2.enabled = true;
    }

    public void Init(CSubjectInfo info)
    {
        m_SubjectInfo = info;
        SubjectText.text = m_SubjectInfo.m_strSubjectName;
        m_BtnImg.sprite = GetSubjectSprite(m_SubjectInfo.m_strSubjectName);
    }

    public void ResetDefualt()
    {
        m_Bg1.enabled = false;
        m_Bg2.enabled = false;
    }

    public void SelectDefault()
    {
        OnButtonClick();
    }

    private Sprite GetSubjectSprite(string StrSprite)
    {
        // Icon path is UI/CategoryIcon/ followed by the subject name.
        return Resources.Load<Sprite>("UI/CategoryIcon/" + StrSprite);
    }
}
