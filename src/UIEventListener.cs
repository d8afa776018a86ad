/*
 * Unity's event system calls the handler methods below when the pointer acts on this object, and
 * each one passes its PointerEventData on to the matching event; callers get the component through
 * Bind and subscribe to the events they need.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Forwards an object's pointer and drag events to delegates. Bind adds the listener to the object
/// once and returns it.
/// </summary>
public class UIEventListener : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler,
    IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// Handlers receive BaseEventData, so a subscriber that needs the position or button must cast
    /// it to PointerEventData.
    /// </summary>
    public delegate void EventDelegate(BaseEventData eventData);

    public event EventDelegate onPointerDown;
    public event EventDelegate onPointerUp;
    public event EventDelegate onPointerEnter;
    public event EventDelegate onPointerExit;
    public event EventDelegate onBeginDrag;
    public event EventDelegate onDrag;
    public event EventDelegate onEndDrag;

    public static UIEventListener Bind(GameObject go)
    {
        // Looking for an existing listener first means repeated Bind calls on one object return
        // the same component, so every subscription lands on it.
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null)
        {
            listener = go.AddComponent<UIEventListener>();
        }
        return listener;
    }

    /// <summary>
    /// With no subscribers the ?. makes the call do nothing.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData) { onPointerDown?.Invoke(eventData); }
    public void OnPointerUp(PointerEventData eventData) { onPointerUp?.Invoke(eventData); }
    public void OnPointerEnter(PointerEventData eventData) { onPointerEnter?.Invoke(eventData); }
    public void OnPointerExit(PointerEventData eventData) { onPointerExit?.Invoke(eventData); }
    public void OnBeginDrag(PointerEventData eventData) { onBeginDrag?.Invoke(eventData); }
    public void OnDrag(PointerEventData eventData) { onDrag?.Invoke(eventData); }
    public void OnEndDrag(PointerEventData eventData) { onEndDrag?.Invoke(eventData); }
}
