/*
 * Wires the start button on the guide's last page: it closes GuideScrollView and, outside the H5
 * build, opens LoginPlane.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartInto : BasePanel
{
    private Button m_Btn_Start;
    private void GetBindComponents(GameObject go)
    {
        ComponentAutoBindTool ui_prefabComponent = go.GetComponent<ComponentAutoBindTool>();
        m_Btn_Start = ui_prefabComponent.GetBindComponent<Button>((int)Binding.Start_Btn_Start);
    }

    void Start()
    {
        // The button is looked up through ComponentAutoBindTool by index, so binding must come
        // before listeners are registered.
        GetBindComponents(this.gameObject);
        RegisterUIEvents();
    }

    private void RegisterUIEvents()
    {
        m_Btn_Start.onClick.AddListener(() =>
        {
            
            MonoSingleton<UIMgr>.GetInst().CloseTopOrMidUI("GuideScrollView", UILAYER.MID);
            if (!CGameManager.instance.isH5)
            {
                MonoSingleton<UIMgr>.GetInst().OpenTopOrMidUI("LoginPlane", UILAYER.MID);
            }
        });
    }
}
