/*
 * Relays pointer and drag events from Unity's EventSystem to Lua functions, in the same way as the
 * physics relay. Init publishes the component under uiHandler_ and binds eight delegates by event
 * name. Each interface method calls its delegate only when it is set, and Clear, which runs again
 * on destroy, unbinds them all.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace obterix
{
    /// <summary>
    /// The EventSystem dispatches these interfaces only to objects it can raycast, such as UI
    /// graphics or colliders seen by a physics raycaster.
    /// </summary>
    public class VLuaUIHandler : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler, IDragHandler, IBeginDragHandler, IEndDragHandler
    {
        public Action<PointerEventData>	    onBeginDrag_;

        public Action<PointerEventData>	    onDrag_;

        public Action<PointerEventData>		onEndDrag_;

        public Action<PointerEventData>		onPointerDown_;

        public Action<PointerEventData>		onPointerUp_;

        public Action<PointerEventData>	    onPointerClick_;

        public Action<PointerEventData>	    onPointerEnter_;

        public Action<PointerEventData>	    onPointerExit_;

        /// <summary>
        /// Clearing on destroy leaves no delegate pointing into Lua once the component is gone.
        /// </summary>
        void OnDestroy()
        {
            Clear();
        }

        public void Init(XLua.LuaTable luaBev)
        {
            luaBev.Set("uiHandler_",        this);
            luaBev.Get("OnBeginDrag",       out onBeginDrag_);
            luaBev.Get("OnDrag",            out onDrag_);
            luaBev.Get("OnEndDrag",         out onEndDrag_);
            luaBev.Get("OnPointerDown",     out onPointerDown_);
            luaBev.Get("OnPointerUp",       out onPointerUp_);
            luaBev.Get("OnPointerClick",    out onPointerClick_);
            luaBev.Get("OnPointerEnter",    out onPointerEnter_);
            luaBev.Get("OnPointerExit",     out onPointerExit_);
        }

        public void Clear()
        {
            onBeginDrag_   = null;
            onDrag_        = null;
            onEndDrag_     = null;
            onPointerDown_ = null;
            onPointerUp_   = null;
            onPointerClick_= null;
            onPointerEnter_= null;
            onPointerExit_ = null;
        }

        /// <summary>
        /// Unity calls OnBeginDrag only on objects that also implement IDragHandler, which this
        /// class does, so all three drag callbacks can fire.
        /// </summary>
        public void OnBeginDrag(PointerEventData eventData)
        {
            if (onBeginDrag_ != null)
                onBeginDrag_(eventData);
        }

        /// <summary>
        /// Called on each pointer move during a drag, so the Lua function runs many times per drag.
        /// </summary>
        public void OnDrag(PointerEventData eventData)
        {
            if (onDrag_ != null)
                onDrag_(eventData);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (onEndDrag_ != null)
                onEndDrag_(eventData);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (onPointerDown_ != null)
                onPointerDown_(eventData);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (onPointerUp_ != null)
                onPointerUp_(eventData);
        }

        /// <summary>
        /// Click follows Up only when the press and the release hit the same object; Down and Up
        /// still fire without it.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (onPointerClick_ != null)
                onPointerClick_(eventData);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (onPointerEnter_ != null)
                onPointerEnter_(eventData);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (onPointerExit_ != null)
                onPointerExit_(eventData);
        }
    }
}
