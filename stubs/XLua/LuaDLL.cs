// Stand-in for xLua's raw Lua API (XLua.LuaDLL.Lua), the functions that generated bridges such as
// src/XLua/CSObjectWrap/IFirstBridge.cs call. Each maps onto the real Lua 5.4 C API through
// KeraLua, on the lua_State that L points to: lua_getref reads a registry reference,
// load_error_func pushes the error handler stored at a registry reference and returns its stack
// index, xlua_pgettable is a protected lua_gettable that returns the call status (0 = ok; on an
// error the message replaces the key), the rest are the C functions of the same name.
using System;
using KeraLua;

namespace XLua.LuaDLL
{
    public static class Lua
    {
        static KeraLua.Lua S(IntPtr L) => KeraLua.Lua.FromIntPtr(L);

        public static int load_error_func(IntPtr L, int Ref)
        {
            KeraLua.Lua s = S(L);
            s.RawGetInteger(LuaRegistry.Index, Ref);
            return s.GetTop();
        }

        public static void lua_getref(IntPtr L, int reference) => S(L).RawGetInteger(LuaRegistry.Index, reference);

        public static void xlua_pushasciistring(IntPtr L, string str) => S(L).PushString(str);

        public static int xlua_pgettable(IntPtr L, int idx)
        {
            KeraLua.Lua s = S(L);
            int table = s.AbsIndex(idx);
            s.GetField(LuaRegistry.Index, LuaEnv.GetHelper);
            s.PushCopy(table);
            s.PushCopy(-3);
            LuaStatus status = s.PCall(2, 1, 0);
            s.Remove(-2);
            return (int)status;
        }

        public static int lua_pcall(IntPtr L, int nArgs, int nResults, int errfunc) => (int)S(L).PCall(nArgs, nResults, errfunc);

        public static void lua_settop(IntPtr L, int newTop) => S(L).SetTop(newTop);

        public static void lua_pushvalue(IntPtr L, int idx) => S(L).PushCopy(idx);

        public static void lua_remove(IntPtr L, int idx) => S(L).Remove(idx);

        public static bool lua_isfunction(IntPtr L, int idx) => S(L).IsFunction(idx);
    }
}
