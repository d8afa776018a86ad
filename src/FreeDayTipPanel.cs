/*
 * Shows one of two free-trial notices from the top UI layer: either the first-time notice with the
 * trial length, or the expired notice. Each has its own background colour, and either button
 * closes the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class FreeDayTipPanel : BasePanel
{
    public Image m_Imag_Bg;

    public GameObject FirstTipGo;
    public GameObject FreeOutTipGo;
    public Button m_Btn_FirstTip;
    public Button m_Btn_FreeOut;
    public Color m_Color_First;
    public Color m_Color_FreeOut;
    public Text m_Txt_Freeday;

    public override void Init()
    {
        base.Init();
        m_Btn_FirstTip.onClick.AddListener(() =>
        {
            MonoSingleton<UIMgr>.GetInst()
                .CloseTopOrMidUI(PanelName.FreeDayTipPanel, UILAYER.TOP);
        });

        m_Btn_FreeOut.onClick.AddListener(() =>
        {
            MonoSingleton<UIMgr>.GetInst()
                .CloseTopOrMidUI(PanelName.FreeDayTipPanel, UILAYER.TOP);
        });
    }

    public override void OnEnter()
    {
        base.OnEnter();
        // The flag on the user info picks which notice and colour appear each time the panel
        // opens.
        if (CUserInfoManager.instance.m_IsFristFreePanelTipContent)
        {
            FirstTipGo.SetActive(true);
            FreeOutTipGo.SetActive(false);
            m_Imag_Bg.color = m_Color_First;
            // Fractional days round up, so 2.3 shows as 3.
            var d = Mathf.CeilToInt(CUserInfoManager.instance.m_UserInfo.m_FreeDay);
            m_Txt_Freeday.text = $"1.新用户注册以后默认为试用用户，期限为{d}天。";
        }
        else
        {
            FirstTipGo.SetActive(false);
            FreeOutTipGo.SetActive(true);
            m_Imag_Bg.color = m_Color_FreeOut;
        }
    }
}
