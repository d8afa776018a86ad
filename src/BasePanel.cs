using UnityEngine;

/// <summary>
/// A screen that UIMgr opens. Init runs once when the panel is made; OnEnter each time it comes to
/// the front, OnPause when another panel covers it, OnExit when it leaves (closed, or pushed again
/// from below the front: then just before it is entered again), OnRelease, then OnExit, when the
/// whole stack is cleared. A panel that is not in front is hidden unless it asks to stay visible.
/// </summary>
public class BasePanel : MonoBehaviour
{
    protected RectTransform thisRect;
    private CanvasGroup m_CanvasGroup;

    protected virtual void Awake()
    {
        thisRect = transform as RectTransform;
        m_CanvasGroup = GetComponent<CanvasGroup>();
        if (m_CanvasGroup == null)
        {
            m_CanvasGroup = gameObject.AddComponent<CanvasGroup>();
        }
    }

    protected virtual void Start()
    {
    }

    public virtual void Init()
    {
    }

    public virtual void OnEnter()
    {
        SetPanelVisual(true);
        SetPanelInteract(true);
        SetBlock(true);
        transform.SetAsLastSibling();
    }

    public virtual void OnPause()
    {
        SetPanelInteract(false);
        SetPanelVisual(false);
    }

    public virtual void OnExit()
    {
        SetPanelInteract(false);
        SetPanelVisual(false);
    }

    public virtual void OnRelease()
    {
    }

    /// <summary>
    /// Shows or hides the panel.
    /// </summary>
    public void SetPanelVisual(bool visual)
    {
        if (gameObject.activeSelf != visual)
        {
            gameObject.SetActive(visual);
        }
    }

    /// <summary>
    /// Whether the panel's buttons and inputs answer.
    /// </summary>
    public void SetPanelInteract(bool interact)
    {
        if (m_CanvasGroup != null)
        {
            m_CanvasGroup.interactable = interact;
        }
    }

    /// <summary>
    /// Whether the panel catches pointer input, so that nothing behind it is reached.
    /// </summary>
    public void SetBlock(bool block)
    {
        if (m_CanvasGroup != null)
        {
            m_CanvasGroup.blocksRaycasts = block;
        }
    }
}
