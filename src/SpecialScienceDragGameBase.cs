using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Base of the special science drag games: keeps where the press started relative to this object
/// and how the pointer moves, for the subclass to turn into game values.
/// </summary>
public class SpecialScienceDragGameBase : MonoBehaviour, IPointerDownHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// Distance between the press point and the current drag point, as the subclass measures it.
    /// </summary>
    protected float dragDistance;
    /// <summary>
    /// Press point relative to this object's position.
    /// </summary>
    protected Vector2 offsetPos;
    /// <summary>
    /// Pointer movement since the last drag event; its sign gives the drag direction.
    /// </summary>
    protected Vector2 touchDeltaPosition;

    public virtual void OnPointerDown(PointerEventData eventData)
    {
        offsetPos = eventData.position - (Vector2)transform.position;
        dragDistance = 0;
        touchDeltaPosition = Vector2.zero;
    }

    public virtual void OnDrag(PointerEventData eventData)
    {
        touchDeltaPosition = eventData.delta;
    }

    public virtual void OnEndDrag(PointerEventData eventData)
    {
        touchDeltaPosition = Vector2.zero;
    }
}
