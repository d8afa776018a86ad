/*
 * Marks the drop area for one model. Init places and sizes the UI image from its info and sizes a
 * trigger BoxCollider to match, about ten percent larger in x and y. SetSquareActive(bool)
 * switches visibility and the collider together, while the container can toggle just the collider.
 * Each square also listens for the model-trigger event and hides itself when the event id equals
 * its own.
 */
using UnityEngine;
using UnityEngine.UI;


public class CKModelTartgetSquare : MonoBehaviour
{
    /// <summary>
    /// Example: a 200 by 100 square gets a collider of 220 by 110 by 100.
    /// </summary>
    public static readonly float ModelUIScale = 1.1f;

    private Image m_Image;
    private BoxCollider m_Boxcollider;
    private CKUIBase m_UiInfo;

    public int GetId
    {
        get
        {
            if (m_UiInfo != null)
                return m_UiInfo.m_id;
            else
                return -1;
        }
    }

    void Awake()
    {
        m_Image = GetComponent<Image>();
        m_Boxcollider = GetComponentInChildren<BoxCollider>();
        if (m_Boxcollider == null)
        {
            m_Boxcollider = gameObject.AddComponent<BoxCollider>();
        }
        // Awake must run before Init, which uses the image and collider found here. The collider
        // is forced to be a trigger.
        m_Boxcollider.isTrigger = true;
        Singleton<EventMgr>.GetInst().AddEventListener<int>((int)KnowledgeEvent.Cote_Model_Trigger, SetSquareActive);
    }

    public void Init(CKUIBase uiBase)
    {
        m_UiInfo = uiBase;
        RectTransform rt = m_Image.rectTransform;
        rt.anchoredPosition = m_UiInfo.m_UIPos;
        rt.sizeDelta = m_UiInfo.m_UIsizeDelta;
        Vector3 temp = new Vector3(rt.sizeDelta.x * ModelUIScale, rt.sizeDelta.y * ModelUIScale, 100f);
        m_Boxcollider.size = temp;
    }

    public void SetSquareActive(bool isActive)
    {
        this.gameObject.SetActive(isActive);
        SetSquareColidderActive(isActive);
    }

    public void SetSquareColidderActive(bool isActive)
    {
        m_Boxcollider.enabled = isActive;
    }

    /// <summary>
    /// Event handler for the model-trigger event; squares with a different id ignore it. It reads
    /// m_UiInfo directly, so Init must have run first.
    /// </summary>
    void SetSquareActive(int id)
    {
        if (id == m_UiInfo.m_id)
        {
            SetSquareActive(false);
        }
    }
    void OnDestroy()
    {
        m_UiInfo = null;
        // Removes the handler that Awake added, so the event manager no longer calls this square
        // after it is destroyed.
        Singleton<EventMgr>.GetInst().RemoveEventListener<int>((int)KnowledgeEvent.Cote_Model_Trigger, SetSquareActive);
    }
}
