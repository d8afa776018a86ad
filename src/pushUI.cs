/*
 * Binds its one button through the auto-bind tool on Start and calls PushPanel with ToBuy each
 * time that button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class pushUI : BasePanel
{
    private Button m_Btn_showUI;

    /// <summary>
    /// 获取面板绑定的物体
    /// </summary>
    /// <param name="go"></param>
    private void GetBindComponents(GameObject go)
    {
        ComponentAutoBindTool tool = go.GetComponent<ComponentAutoBindTool>();
        m_Btn_showUI = tool.GetBindComponent<Button>((int)CenterEnum.Btn_showUI);
    }

    private void Start()
    {
        GetBindComponents(gameObject);
        RegisterUIEvents();
    }

    /// <summary>
    /// 注册UI事件
    /// </summary>
    private void RegisterUIEvents()
    {
        m_Btn_showUI.onClick.AddListener(displaytestUI);
    }

    private void displaytestUI()
    {
        MonoSingleton<UIMgr>.GetInst().PushPanel("ToBuy");
    }
}
