using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A car or engine part that is dragged from its place onto a SpecialSienceUISolt; it follows the
/// pointer and goes back to its place on Restart or when the manager restarts the game.
/// </summary>
public class SpecialSienceUIDrop : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// The canvas the part is dragged on; it is lifted there while dragged.
    /// </summary>
    public GameObject m_canvas;
    [HideInInspector]
    public CanvasGroup canvasGroup;
    /// <summary>
    /// Set by the slot that keeps the part, so the end of the drag leaves its raycasts off.
    /// </summary>
    [HideInInspector]
    public bool isCloseCG;
    /// <summary>
    /// True until the part is first taken from its place.
    /// </summary>
    [HideInInspector]
    public bool isFirstPoint = true;

    private RectTransform m_RectTrans;
    private Canvas m_DragCanvas;
    private Transform m_StartParent;
    private int m_StartSibling;
    private Vector3 m_StartPos;
    private Quaternion m_StartRot;
    private Vector3 m_StartScale;
    private Vector2 m_StartSize;

    private void Awake()
    {
        m_RectTrans = GetComponent<RectTransform>();
        canvasGroup = GetComponent<CanvasGroup>();
        m_DragCanvas = m_canvas.GetComponentInParent<Canvas>();
        m_StartParent = transform.parent;
        m_StartSibling = transform.GetSiblingIndex();
        m_StartPos = transform.localPosition;
        m_StartRot = transform.localRotation;
        m_StartScale = transform.localScale;
        m_StartSize = m_RectTrans.sizeDelta;
    }

    private void Start()
    {
        SpecialSienceCarManager.instance.OnRestartAll += Restart;
    }

    private void OnDestroy()
    {
        if (SpecialSienceCarManager.instance != null)
        {
            SpecialSienceCarManager.instance.OnRestartAll -= Restart;
        }
    }

    public virtual void OnBeginDrag(PointerEventData eventData)
    {
        // Raycasts pass through the part while it is dragged, so the slot under the pointer gets
        // the drop.
        canvasGroup.blocksRaycasts = false;
        transform.SetParent(m_canvas.transform);
        transform.SetAsLastSibling();
    }

    public void OnDrag(PointerEventData eventData)
    {
        Vector3 pos;
        if (CUIDrag.ScreenPointToWorld(m_RectTrans, m_DragCanvas, eventData.position, out pos))
        {
            transform.position = pos;
        }
    }

    public virtual void OnEndDrag(PointerEventData eventData)
    {
        if (!isCloseCG)
        {
            canvasGroup.blocksRaycasts = true;
        }
    }

    /// <summary>
    /// The UI object under the pointer on the given canvas, nearest first; null when there is none.
    /// </summary>
    public GameObject GetOverUI(GameObject canvas)
    {
        return new CGeoRayClassifyMethod().GetOverUI(canvas);
    }

    /// <summary>
    /// Puts the part back in its place as it was at the start, free to be dragged again.
    /// </summary>
    public void Restart()
    {
        DOTween.Kill(transform);
        transform.SetParent(m_StartParent);
        transform.SetSiblingIndex(m_StartSibling);
        transform.localPosition = m_StartPos;
        transform.localRotation = m_StartRot;
        transform.localScale = m_StartScale;
        m_RectTrans.sizeDelta = m_StartSize;
        isCloseCG = false;
        isFirstPoint = true;
        canvasGroup.blocksRaycasts = true;
    }
}
