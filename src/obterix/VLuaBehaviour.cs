using System;
using UnityEngine;
using XLua;

namespace obterix
{
    /// <summary>
    /// Runs a Lua script as a component. The script runs once, when the component wakes, in its
    /// own table of globals that holds `self` (this component); its functions Awake, OnEnable,
    /// Start, Update, OnDisable and OnDestroy are then called when the component's are, so turning
    /// the component off and on again runs OnDisable and OnEnable. A VLuaUIHandler or
    /// VLuaPhysicsHandler on the same object gets the script's table before Awake.
    /// </summary>
    public class VLuaBehaviour : MonoBehaviour
    {
        /// <summary>
        /// The script's name under the script folders, without ".lua" ("PC/Teach" or "PC.Teach").
        /// </summary>
        public string luaScript_;

        private LuaTable scriptEnv_;

        private Action luaAwake_;

        private Action luaOnEnable_;

        private Action luaStart_;

        private Action luaUpdate_;

        private Action luaOnDisable_;

        private Action luaOnDestroy_;

        void Awake()
        {
            scriptEnv_ = VLuaMgr.NewScriptEnv();
            scriptEnv_.Set("self", this);
            VLuaMgr.DoFile(luaScript_, scriptEnv_);

            scriptEnv_.Get("Awake",     out luaAwake_);
            scriptEnv_.Get("OnEnable",  out luaOnEnable_);
            scriptEnv_.Get("Start",     out luaStart_);
            scriptEnv_.Get("Update",    out luaUpdate_);
            scriptEnv_.Get("OnDisable", out luaOnDisable_);
            scriptEnv_.Get("OnDestroy", out luaOnDestroy_);

            VLuaUIHandler uiHandler = GetComponent<VLuaUIHandler>();
            if (uiHandler != null)
                uiHandler.Init(scriptEnv_);
            VLuaPhysicsHandler physicsHandler = GetComponent<VLuaPhysicsHandler>();
            if (physicsHandler != null)
                physicsHandler.Init(scriptEnv_);

            if (luaAwake_ != null)
                luaAwake_();
        }

        void OnEnable()
        {
            if (luaOnEnable_ != null)
                luaOnEnable_();
        }

        void Start()
        {
            if (luaStart_ != null)
                luaStart_();
        }

        void Update()
        {
            if (luaUpdate_ != null)
                luaUpdate_();
        }

        void OnDisable()
        {
            if (luaOnDisable_ != null)
                luaOnDisable_();
        }

        /// <summary>
        /// After the script's OnDestroy the component lets go of the script's functions and table.
        /// </summary>
        void OnDestroy()
        {
            if (luaOnDestroy_ != null)
                luaOnDestroy_();

            luaAwake_     = null;
            luaOnEnable_  = null;
            luaStart_     = null;
            luaUpdate_    = null;
            luaOnDisable_ = null;
            luaOnDestroy_ = null;
            if (scriptEnv_ != null)
            {
                scriptEnv_.Dispose();
                scriptEnv_ = null;
            }
        }
    }
}
