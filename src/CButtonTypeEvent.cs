/*
 * Forwards Unity pointer enter, exit, down and up events on this UI object to four assignable
 * callbacks, so other scripts can react without implementing the event interfaces. Any callback
 * may be left unassigned; the null-conditional invoke skips it.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class CButtonTypeEvent : MonoBehaviour,
                                IPointerEnterHandler,
                                IPointerExitHandler,
                                IPointerDownHandler,
                                IPointerUpHandler
{
    /// <summary>
    /// Assigning with = replaces a handler and += chains one; the PointerEventData is not passed
    /// on.
    /// </summary>
    public Action m_EnterCallback;
    public Action m_ExitCallback;
    public Action m_DownCallback;
    public Action m_UpCallback;

    public void OnPointerDown(PointerEventData eventData)
    {
        m_DownCallback?.Invoke();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        m_EnterCallback?.Invoke();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        m_ExitCallback?.Invoke();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        m_UpCallback?.Invoke();
    }
}
