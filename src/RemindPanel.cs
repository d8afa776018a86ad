/*
 * Shows a reminder whose text and type come from CUserInfoManager's shared m_RemindInfo. Init
 * binds the controls and wires the buttons. OnEnter reads the info each time the panel is shown,
 * sets the content and chooses the buttons: a login reminder shows cancel and confirm, a buy
 * reminder shows only the single confirm. Both confirm buttons branch on the type read at click
 * time, so the info must stay unchanged while the panel is open.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class RemindPanel : BasePanel
{
    private Text m_Txt_title;
    private Text m_Txt_content;
    private Button m_Btn_cancel;
    private Button m_Btn_confirm;
    private Button m_Btn_confirmOnly;

    /// <summary>
    /// 获取面板绑定的物体
    /// </summary>
    /// <param name="go"></param>
    private void GetBindComponents(GameObject go)
    {
        ComponentAutoBindTool tool = go.GetComponent<ComponentAutoBindTool>();
        m_Txt_title = tool.GetBindComponent<Text>((int)CenterEnum.Txt_title);
        m_Txt_content = tool.GetBindComponent<Text>((int)CenterEnum.Txt_content);
        m_Btn_cancel = tool.GetBindComponent<Button>((int)CenterEnum.Btn_cancel);
        m_Btn_confirm = tool.GetBindComponent<Button>((int)CenterEnum.Btn_confirm);
        m_Btn_confirmOnly = tool.GetBindComponent<Button>((int)CenterEnum.Btn_confirmOnly);
    }

    public override void Init()
    {
        GetBindComponents(gameObject);
        RegisterUIEvents();
    }

    /// <summary>
    /// 注册UI事件
    /// </summary>
    private void RegisterUIEvents()
    {

        // Cancel always returns to the previous panel, whatever the reminder type.
        m_Btn_cancel.onClick.AddListener(() =>
        {
            MonoSingleton<UIMgr>.GetInst().BackToLastPanel();
        });

        // A login reminder fires BackToLoginPanel with 0; a buy reminder goes back one panel; any
        // other type does nothing.
        m_Btn_confirm.onClick.AddListener(() =>
        {
            switch (CUserInfoManager.instance.m_RemindInfo.m_RemindType)
            {
                case eRemindType.eLogin:
                    Singleton<EventMgr>.GetInst().EventTrigger(EventTypeEnum.BackToLoginPanel.GetHashCode(), 0);
                    break;
                case eRemindType.eBuy:
                    MonoSingleton<UIMgr>.GetInst().BackToLastPanel();
                    break;

            }
        });
        m_Btn_confirmOnly.onClick.AddListener(() =>
        {
            switch (CUserInfoManager.instance.m_RemindInfo.m_RemindType)
            {
                case eRemindType.eLogin:
                    Singleton<EventMgr>.GetInst().EventTrigger(EventTypeEnum.BackToLoginPanel.GetHashCode(), 0);
                    break;
                case eRemindType.eBuy:
                    MonoSingleton<UIMgr>.GetInst().BackToLastPanel();
                    break;
            }
        });
    }

    public override void OnEnter()
    {
        base.OnEnter();
        m_Txt_content.text = CUserInfoManager.instance.m_RemindInfo.m_Content;
        // Types other than login and buy leave the buttons as the last OnEnter set them.
        switch (CUserInfoManager.instance.m_RemindInfo.m_RemindType)
        {
            case eRemindType.eLogin:
                m_Btn_cancel.gameObject.SetActive(true);
                m_Btn_confirm.gameObject.SetActive(true);
                m_Btn_confirmOnly.gameObject.SetActive(false);
                break;
            case eRemindType.eBuy:
                m_Btn_cancel.gameObject.SetActive(false);
                m_Btn_confirm.gameObject.SetActive(false);
                m_Btn_confirmOnly.gameObject.SetActive(true);
                break;
        }
    }
}
