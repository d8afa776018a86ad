using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The lever stand on the entry panel. It is dragged onto PhyUISlotShowAndHint, which hides it and
/// calls Pos; a drag that ends anywhere else puts it back where it started.
/// </summary>
public class PhyUIShowAndHint : CUIDrag, IBeginDragHandler, IEndDragHandler
{
    private RectTransform m_RectTransform;
    private CanvasGroup m_CanvasGroup;
    private Vector2 m_StartPos;

    void Start()
    {
        m_RectTransform = GetComponent<RectTransform>();
        m_CanvasGroup = GetComponent<CanvasGroup>();
        m_StartPos = m_RectTransform.anchoredPosition;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Lets the panel under the stand receive the drop.
        m_CanvasGroup.blocksRaycasts = false;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        Pos();
    }

    /// <summary>
    /// Puts the stand back at its start position and lets it take the pointer again.
    /// </summary>
    public void Pos()
    {
        m_RectTransform.anchoredPosition = m_StartPos;
        m_CanvasGroup.blocksRaycasts = true;
    }
}
