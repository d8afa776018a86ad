/*
 * Holds the content shown by ExperimentPanel; Serializable lets it appear in the inspector.
 */
using UnityEngine;

[System.Serializable]
public class ExpanelInfo : CKUIBase
{
    public int m_EventID=-1;
    public string m_sIconPath = string.Empty;
    public string m_sTitle = string.Empty;
    public string m_sContentImageUrl = string.Empty;
    public string m_sContentText = string.Empty;
}
