/*
 * Binds a toggle to one SizerInfo filter entry. InitSizerItem stores the info, shows its name and
 * records its type. It also replaces any earlier toggle listeners, so initialising the same item
 * again does not stack handlers. Toggling raises event 704 or 705 through EventMgr, with the
 * stored info as the payload.
 */
using System;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class SizerItem : MonoBehaviour
{
    public Toggle btnSizer;
    public Text txt_Descr;
    public SizerInfo myinfo;
    public SizerType currentSizerType;
    public Color m_NormalColor = Color.black;
    public Color m_ChooseColor = Color.white;

    void Awake()
    {
        // Inspector references win, and the lookups only fill fields left empty, so Awake must run
        // before InitSizerItem uses them.
        btnSizer = btnSizer != null ? btnSizer : GetComponent<Toggle>();
        txt_Descr = txt_Descr != null ? txt_Descr : GetComponentInChildren<Text>();
    }

    /// <summary>
    /// 设置数据
    /// </summary>
    public void InitSizerItem(SizerInfo info)
    {
        myinfo = info;
        btnSizer.onValueChanged.RemoveAllListeners();
        // The colour reflects the toggle's state at init time, set before any new listener is
        // attached.
        txt_Descr.color = btnSizer.isOn ? m_ChooseColor : m_NormalColor;
        // Select entries only report being switched off (704) and leave the text colour alone;
        // other types recolour the text and report on (705) or off (704).
        if (info.sType == SizerType.Select)
        {
            btnSizer.onValueChanged.AddListener((bool value) =>
            {
                if (!value)
                {
                    Singleton<EventMgr>.GetInst().EventTrigger(704, myinfo);
                }
            });
        }
        else
        {
            btnSizer.onValueChanged.AddListener((bool value) =>
            {
                txt_Descr.color = btnSizer.isOn ? m_ChooseColor : m_NormalColor;
                if (value)
                {
                    Singleton<EventMgr>.GetInst().EventTrigger(705, myinfo);
                }
                else
                {
                    Singleton<EventMgr>.GetInst().EventTrigger(704, myinfo);
                }
            });
        }
        txt_Descr.text = myinfo.name;
        currentSizerType = myinfo.sType;
    }
}

public class SizerInfo
{
    public SizerType sType;
    public int id = -1;
    public string name = string.Empty;
}
