/*
 * Shows one list entry as a toggle. InitToggle fills the label from a ListToggleInfo and switches
 * the toggle off, and turning it on sends that entry's event ID through CKEventManager.
 */
using UnityEngine;
using UnityEngine.UI;
using Cosmos.UI;
public class CKListToggle : MonoBehaviour
{
    public Toggle m_Toggle;
    public Text m_Text;

    ListToggleInfo m_ListToggleInfo;

    void Start()
    {
        if (m_Toggle != null)
            m_Toggle.onValueChanged.AddListener((value) => {
                // Only a change to on notifies listeners; turning the toggle off sends nothing.
                if (value) CKEventManager.instance.NotifyKListener(m_ListToggleInfo.m_nEventID); 
            });
    }

    public void InitToggle(ListToggleInfo info)
    {
        m_ListToggleInfo = info;
        string curVersion = CUserInfoManager.instance.m_CurrKnowledgeVersion;
        m_Text.text = info.m_strContent;
        m_Toggle.isOn = false;
        this.gameObject.SetActive(true);
    }
}
