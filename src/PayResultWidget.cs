/*
 * Wires the failure window's button to close that window and the batch pay panel, push the order
 * panel, and fire RefreshOrderPanel with 1. Each button is null-checked, so the script works on
 * windows that carry only one of them.
 */
using UnityEngine;
using UnityEngine.UI;

public class PayResultWidget : MonoBehaviour {

    public Button btn_Defaet;
    public Button btn_Complete;
	// Use this for initialization
	void Start () {
		if(btn_Defaet != null)
        {
            btn_Defaet.onClick.AddListener(()=> {
                MonoSingleton<UIMgr>.GetInst().CloseTopOrMidUI("PayDefaetTipWindow", UILAYER.TOP);
                MonoSingleton<UIMgr>.GetInst().CloseTopOrMidUI(PanelPlantformName.PayBatchPanelStr, UILAYER.MID);
                MonoSingleton<UIMgr>.GetInst().PushPanel("OrderPanel", true);
                Singleton<EventMgr>.GetInst().EventTrigger<int>(EventTypeEnum.RefreshOrderPanel.GetHashCode(), 1);
            });
        }

        if (btn_Complete != null)
        {
            btn_Complete.onClick.AddListener(() =>{

            });
        }
    }
	
}
