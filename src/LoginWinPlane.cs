/*
 * Login prompt whose two buttons are fetched by index from a ComponentAutoBindTool on the same
 * object. Each button first checks reachability through NetWorkStatus and shows a tip when
 * offline. Login opens the register panel on the mid layer and closes "LoginPlane"; skip closes it
 * and raises event 202 with false.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoginWinPlane : BasePanel
{
    Button m_Btn_Login;
    Button m_Btn_Skip;

    void GetBindComponents(GameObject go)
    {
        ComponentAutoBindTool comTool = go.GetComponent<ComponentAutoBindTool>();
        // Indices 0 and 1 must match the order in which the tool binds these buttons.
        m_Btn_Login = comTool.GetBindComponent<Button>(0);
        m_Btn_Skip = comTool.GetBindComponent<Button>(1);
    }

    void Start()
    {
        GetBindComponents(gameObject);
        RegisterUIEvents();
    }

    private void RegisterUIEvents()
    {
        m_Btn_Login.onClick.AddListener(() =>
        {
            if (Singleton<NetWorkStatus>.GetInst().GetNetStatus())
            {
                MonoSingleton<UIMgr>.GetInst().OpenTopOrMidUI(PanelPlantformName.RegisterPanelStr, UILAYER.MID);
                MonoSingleton<UIMgr>.GetInst().CloseTopOrMidUI("LoginPlane", UILAYER.MID);
            }
            else
            {
                MonoSingleton<CommonTips>.GetInst().ShowTips("请检查网络", true);
            }
        });
        m_Btn_Skip.onClick.AddListener(() =>
        {
            if (Singleton<NetWorkStatus>.GetInst().GetNetStatus())
            {
                MonoSingleton<UIMgr>.GetInst().CloseTopOrMidUI("LoginPlane", UILAYER.MID);
                Singleton<EventMgr>.GetInst().EventTrigger(202, false);
            }
            else
            {
                MonoSingleton<CommonTips>.GetInst().ShowTips("请检查网络", true);
            }
        });
    }
}
