using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Base of draggable UI pieces: the object follows the pointer while it is dragged, keeping the
/// point where it was pressed under the pointer. It stays in its own parent and sibling order.
/// </summary>
public class CUIDrag : MonoBehaviour, IPointerDownHandler, IDragHandler
{
    private RectTransform m_DragRect;
    private Vector3 m_PointerOffset;

    /// <summary>
    /// Records where on the object the pointer pressed.
    /// </summary>
    public virtual void OnPointerDown(PointerEventData eventData)
    {
        Vector3 pointerWorld;
        if (PointerToWorld(eventData.position, out pointerWorld))
        {
            m_PointerOffset = transform.position - pointerWorld;
        }
    }

    /// <summary>
    /// Moves the object with the pointer.
    /// </summary>
    public virtual void OnDrag(PointerEventData eventData)
    {
        Vector3 pointerWorld;
        if (PointerToWorld(eventData.position, out pointerWorld))
        {
            transform.position = pointerWorld + m_PointerOffset;
        }
    }

    /// <summary>
    /// The screen point on the plane of this object, seen through the camera of its canvas.
    /// </summary>
    private bool PointerToWorld(Vector2 screenPoint, out Vector3 worldPoint)
    {
        if (m_DragRect == null)
        {
            m_DragRect = transform as RectTransform;
        }
        return ScreenPointToWorld(m_DragRect, GetComponentInParent<Canvas>(), screenPoint, out worldPoint);
    }

    /// <summary>
    /// The screen point on the plane of <paramref name="rect"/>, seen through the camera of
    /// <paramref name="canvas"/> (none for an overlay canvas or no canvas).
    /// </summary>
    public static bool ScreenPointToWorld(RectTransform rect, Canvas canvas, Vector2 screenPoint, out Vector3 worldPoint)
    {
        Camera cam = null;
        if (canvas != null && canvas.renderMode != RenderMode.ScreenSpaceOverlay)
        {
            cam = canvas.worldCamera;
        }
        return RectTransformUtility.ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out worldPoint);
    }
}
