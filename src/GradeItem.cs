/*
 * Shows one selectable grade entry. Init stores the grade data and fills the label, a button click
 * raises event 104 with that data, and ResetDefualt and SelectEffect pass highlight changes to an
 * optional child CButtonText.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GradeItem : MonoBehaviour
{
    public Text GradeText;
    public Button GradeBtn;

    private CButtonText buttonText;

    private GradeItemInfo info;

    public string GetId()
    {
        return info.m_id;
    }
    void Awake()
    {
        // Fetched in Awake so it is ready before Init. It may be null, and each caller checks for
        // that.
        buttonText = GetComponentInChildren<CButtonText>();
    }

    void Start()
    {
        if(GradeBtn != null)
        {
            GradeBtn.onClick.AddListener(() =>
            {
                Singleton<EventMgr>.GetInst().EventTrigger(104, info);
            });
        }
    }

    public void Init(GradeItemInfo info_)
    {
        info = info_;
        GradeText.text = info.m_name;


        if (buttonText != null)
        {
            buttonText.Init();
        }
    }

    public void ResetDefualt()
    {
        if (buttonText != null)
        {
            buttonText.ResetDefault();
        }
    }

    public void SelectEffect()
    {
        if (buttonText != null)
        {
            buttonText.SelectEffect();
        }
    }
}
