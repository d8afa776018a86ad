/*
 * Lets C# call a Lua table through the IFirst interface. Show fetches the table's Show function
 * under an error handler, calls it with the table as self and restores the Lua stack.
 */
using XLua;
using LuaAPI = XLua.LuaDLL.Lua;

namespace XLua.CSObjectWrap
{
    public class IFirstBridge : LuaBase, IFirst
    {
        public static LuaBase __Create(int reference, LuaEnv luaenv)
        {
            return new IFirstBridge(reference, luaenv);
        }

        public IFirstBridge(int reference, LuaEnv luaenv) : base(reference, luaenv)
        {
        }

        void IFirst.Show()
        {
            var L = luaEnv.L;
            // oldTop counts the pushed error handler, so oldTop - 1 is the height before the call
            // and the level that both the error paths and the final settop use.
            int oldTop = LuaAPI.load_error_func(L, luaEnv.errorFuncRef);
            LuaAPI.lua_getref(L, luaReference);
            LuaAPI.xlua_pushasciistring(L, "Show");
            
            if (0 != LuaAPI.xlua_pgettable(L, -2))
            {
                luaEnv.ThrowExceptionFromError(oldTop - 1);
            }
            
            if (!LuaAPI.lua_isfunction(L, -1))
            {
                LuaAPI.xlua_pushasciistring(L, "no such function Show");
                luaEnv.ThrowExceptionFromError(oldTop - 1);
            }
            
            // Copies the table above the function as the self argument, then drops the original
            // below it, leaving handler, function, self.
            LuaAPI.lua_pushvalue(L, -2);
            
            LuaAPI.lua_remove(L, -3);
            
            if (LuaAPI.lua_pcall(L, 1, 0, oldTop) != 0)
                luaEnv.ThrowExceptionFromError(oldTop - 1);
            
            LuaAPI.lua_settop(L, oldTop - 1);
        }
    }
}
