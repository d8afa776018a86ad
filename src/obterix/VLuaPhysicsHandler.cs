/*
 * Forwards Unity's 3D and 2D collision and trigger messages from the GameObject this component
 * sits on to functions held in a Lua table. Init must run first: it publishes the component to the
 * table and copies up to twelve handler functions into delegate fields, one per message. Each
 * message method then calls its delegate when it is set and otherwise does nothing. Clear, which
 * also runs on destroy, drops all the delegates again.
 */
using System;
using UnityEngine;
namespace obterix
{
    public class VLuaPhysicsHandler : MonoBehaviour 
    {
        /// <summary>
        /// Receives the Collision that Unity passes to OnCollisionEnter; it stays null until Init
        /// finds a Lua function and returns to null after Clear.
        /// </summary>
        public Action<Collision>	onCollisionEnter_;

        public Action<Collision>	onCollisionStay_;

        public Action<Collision>	onCollisionExit_;

        public Action<Collider>	    onTriggerEnter_;

        public Action<Collider>	    onTriggerStay_;

        public Action<Collider>	    onTriggerExit_;

        /// <summary>
        /// The 2D delegates are reached only when Unity raises 2D physics messages, which needs
        /// Collider2D components rather than 3D colliders.
        /// </summary>
        public Action<Collision2D>	onCollisionEnter2D_;

        public Action<Collision2D>	onCollisionStay2D_;

        public Action<Collision2D>	onCollisionExit2D_;

        public Action<Collider2D>	onTriggerEnter2D_;

        public Action<Collider2D>	onTriggerStay2D_;

        public Action<Collider2D>	onTriggerExit2D_;

        /// <summary>
        /// Releasing the delegates here stops the destroyed component from holding references into
        /// the Lua state.
        /// </summary>
        void OnDestroy()
        {
            Clear();
        }

        /// <summary>
        /// Calling Init again re-reads all twelve names, so functions added to the table after the
        /// first call are picked up only this way.
        /// </summary>
        public void Init(XLua.LuaTable luaBev)
        {
            // Stores the component in the table before reading handlers, so the Lua code can reach
            // this handler, for example to call Clear.
            luaBev.Set("physicsHandler_", this);
            luaBev.Get("OnCollisionEnter",  out onCollisionEnter_);
            luaBev.Get("OnCollisionStay",   out onCollisionStay_);
            luaBev.Get("OnCollisionExit",   out onCollisionExit_);
            luaBev.Get("OnTriggerEnter",    out onTriggerEnter_);
            luaBev.Get("OnTriggerStay",     out onTriggerStay_);
            luaBev.Get("OnTriggerExit",     out onTriggerExit_);
            luaBev.Get("OnCollisionEnter2D",out onCollisionEnter2D_);
            luaBev.Get("OnCollisionStay2D", out onCollisionStay2D_);
            luaBev.Get("OnCollisionExit2D", out onCollisionExit2D_);
            luaBev.Get("OnTriggerEnter2D",  out onTriggerEnter2D_);
            luaBev.Get("OnTriggerStay2D",   out onTriggerStay2D_);
            luaBev.Get("OnTriggerExit2D",   out onTriggerExit2D_);
        }

        public void Clear()
        {
            onCollisionEnter_   = null;
            onCollisionStay_    = null;
            onCollisionExit_    = null;
            onTriggerEnter_     = null;
            onTriggerStay_      = null;
            onTriggerExit_      = null;
            onCollisionEnter2D_ = null;
            onCollisionStay2D_  = null;
            onCollisionExit2D_  = null;
            onTriggerEnter2D_   = null;
            onTriggerStay2D_    = null;
            onTriggerExit2D_    = null;
        }

        public void OnCollisionEnter(Collision collision)
        {
            if (onCollisionEnter_ != null)
                onCollisionEnter_(collision);
        }

        /// <summary>
        /// Stay messages arrive on every physics step while contact lasts, so this Lua callback
        /// runs at that rate.
        /// </summary>
        public void OnCollisionStay(Collision collision)
        {
            if (onCollisionStay_ != null)
            {
                onCollisionStay_(collision);
            }
        }

        public void OnCollisionExit(Collision collision)
        {
            if (onCollisionExit_ != null)
                onCollisionExit_(collision);
        }

        public void OnTriggerEnter(Collider other)
        {
            if (onTriggerEnter_ != null)
                onTriggerEnter_(other);
        }

        public void OnTriggerStay(Collider other)
        {
            if (onTriggerStay_ != null)
                onTriggerStay_(other);
        }

        public void OnTriggerExit(Collider other)
        {
            if (onTriggerExit_ != null)
                onTriggerExit_(other);
        }

        public void OnCollisionEnter2D(Collision2D collision)
        {
            if (onCollisionEnter2D_ != null)
                onCollisionEnter2D_(collision);
        }

        public void OnCollisionStay2D(Collision2D collision)
        {
            if (onCollisionStay2D_ != null)
                onCollisionStay2D_(collision);
        }

        public void OnCollisionExit2D(Collision2D collision)
        {
            if (onCollisionExit2D_ != null)
                onCollisionExit2D_(collision);
        }

        /// <summary>
        /// The 2D trigger messages receive the other Collider2D, not a Collision2D, so the Lua side
        /// gets no contact points here.
        /// </summary>
        public void OnTriggerEnter2D(Collider2D collision)
        {
            if (onTriggerEnter2D_ != null)
                onTriggerEnter2D_(collision);
        }

        public void OnTriggerStay2D(Collider2D collision)
        {
            if (onTriggerStay2D_ != null)
                onTriggerStay2D_(collision);
        }

        public void OnTriggerExit2D(Collider2D collision)
        {
            if (onTriggerExit2D_ != null)
                onTriggerExit2D_(collision);
        }
    }
}
