/*
 * Lets a model answer an OC signal by switching its highlight on or off. When no highlighter is
 * assigned, Start adds one that starts disabled. Turning the highlight on also makes sure a
 * trigger BoxCollider exists.
 */
using UnityEngine;
using Cosmos.Data.SmartEvent;
public class CKModelMeshLight : MonoBehaviour, IOcInterface
{
    public HighlightingSystem.Highlighter m_Highlighter;

    // Use this for initialization
    void Start()
    {
        if (m_Highlighter == null)
        {
            m_Highlighter = gameObject.AddComponent<HighlightingSystem.Highlighter>();
            m_Highlighter.overlay = true;
            m_Highlighter.enabled = false;
            m_Highlighter.tween = true;
        }
    }
    /// <summary>
    /// OC回应
    /// </summary>
    public void OcResponse(bool isOC)
    {
        SetHighlighter(isOC);
    }
    /// <summary>
    /// 设置高亮
    /// </summary>
    private void SetHighlighter(bool open)
    {
        if (m_Highlighter != null)
        {
            m_Highlighter.enabled = open;
        }
        // The trigger collider is added the first time highlighting is turned on. It stays when
        // highlighting is turned off again.
        if (open && this.gameObject.GetComponent<BoxCollider>() == null)
        {
            BoxCollider col = gameObject.AddComponent<BoxCollider>();
            col.isTrigger = true;
        }
    }
}

public class ModelMeshLightInfo : CKUIBase
{
    public int m_TargetID;
    public string m_Path = "";
}
