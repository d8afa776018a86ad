using System.IO;
using UnityEngine;
using XLua;

namespace obterix
{
    /// <summary>
    /// Holds the one Lua environment that the hotfix scripts share, and finds a script by name in
    /// the script folders: the downloaded copies first, then the local database the editor uses.
    /// </summary>
    public static class VLuaMgr
    {
        private static LuaEnv luaEnv__ = null;

        /// <summary>
        /// Scripts as they are written, in LocalDB/LuaScripts beside the project; the local test
        /// downloads from here and the encryption tool reads from here.
        /// </summary>
        public static string ScriptRootPath_Editor
        {
            get
            {
                return string.Format("{0}/{1}", LocalDBMgr.LocalDBPath, "LuaScripts");
            }
        }

        /// <summary>
        /// Scripts as the hotfix writes them, shared by every book.
        /// </summary>
        public static string ScriptRootPath_Persistent
        {
            get
            {
                return string.Format("{0}/{1}", Application.persistentDataPath, "LuaScripts");
            }
        }

        /// <summary>
        /// The shared environment, made on first use; its require looks in the script folders.
        /// </summary>
        public static LuaEnv Env
        {
            get
            {
                if (luaEnv__ == null)
                {
                    luaEnv__ = new LuaEnv();
                    LuaTable package = luaEnv__.Global.Get<LuaTable>("package");
                    package.Set("path", string.Format("{0}/?.lua;{1}/?.lua;{2}", ScriptRootPath_Persistent, ScriptRootPath_Editor, package.Get<string>("path")));
                    package.Dispose();
                }
                return luaEnv__;
            }
        }

        /// <summary>
        /// The file of a script: "a.b" or "a/b" is a/b.lua under the first script folder that has
        /// it; null when none has or no name is given.
        /// </summary>
        public static string FindScript(string scriptName)
        {
            if (string.IsNullOrEmpty(scriptName))
            {
                return null;
            }
            string relativePath = string.Format("{0}.lua", scriptName.Replace('.', '/'));
            foreach (string root in new string[] { ScriptRootPath_Persistent, ScriptRootPath_Editor })
            {
                string path = string.Format("{0}/{1}", root, relativePath);
                if (File.Exists(path))
                {
                    return path;
                }
            }
            return null;
        }

        public static object[] DoString(string chunk, string chunkName = "chunk", LuaTable env = null)
        {
            return Env.DoString(chunk, chunkName, env);
        }

        /// <summary>
        /// Runs a script found by FindScript, with env as its globals when given; returns what the
        /// script returns, or null when the script is not found.
        /// </summary>
        public static object[] DoFile(string scriptName, LuaTable env = null)
        {
            string path = FindScript(scriptName);
            if (path == null)
            {
                Debug.LogError("找不到脚本 " + scriptName);
                return null;
            }
            return DoString(File.ReadAllText(path), scriptName, env);
        }

        /// <summary>
        /// A table for one script's globals; names it does not define are read from the shared
        /// globals.
        /// </summary>
        public static LuaTable NewScriptEnv()
        {
            return DoString("return setmetatable({}, {__index = _G})", "VLuaMgr.NewScriptEnv")[0] as LuaTable;
        }
    }
}
