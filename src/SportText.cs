/*
 * Popup that shows a motion description, set either from its own SportTextData through Init or
 * replaced by a control panel through ChangeByIndex. When data is present, its close button hides
 * all model labels and then shows the label registered for the data's eventid at full scale. The
 * popup always deactivates itself on close.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 运动文字
/// </summary>
public class SportText : MonoBehaviour, IOcInterface
{
    [SerializeField] private Button btnClose;
    [SerializeField] private Text txtContent;
    //数据
    [SerializeField]
    private SportTextData thisData;

    void Start()
    {
        btnClose.onClick.AddListener(() =>
        {
            if(thisData != null)
            {
                MidExaSportMgr.Inst.HideLabel();
                // Only a target carrying CKModelLabel is shown; anything else found for the id is
                // left alone.
                GameObject mGameObject = CKnowledgeManager.instance.GetKnowledgeTargrt(thisData.eventid);
                if(mGameObject!=null && mGameObject.GetComponent<CKModelLabel>() )
                {
                    mGameObject.SetScal(Vector3.one);
                    mGameObject.GetComponent<CKModelLabel>().OcResponse(true);
                }
            }
            CloseEvent();
        });
    }

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="data"></param>
    public void Init(SportTextData data)
    {
        thisData = data;
        txtContent.text = thisData.content;
        RefreshUI();
    }

    /// <summary>
    /// 设置文字内容
    /// </summary>
    public void ChangeByIndex(string str)
    {
        txtContent.text = str;
        // The layout is rebuilt at once so the panel resizes to the new text in the same frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate(GetComponent<RectTransform>());
    }

    /// <summary>
    /// 开启界面
    /// </summary>
    /// <param name="value"></param>
    private void OcSportText(bool value)
    {
        gameObject.SetActive(value);
    }

    public void OcResponse(bool value)
    {
        OcSportText(value);
    }

    /// <summary>
    /// 刷新ui
    /// </summary>
    private void RefreshUI()
    {
        LayoutRebuilder.ForceRebuildLayoutImmediate(GetComponent<RectTransform>());
    }

    private void CloseEvent()
    {
        gameObject.SetActive(false);
    }
}

[System.Serializable]
public class SportTextData
{
    public string content;
    public int id = -1;
    public int eventid = -1;
}
