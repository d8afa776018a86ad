// Stand-in for xLua's LuaEnv, LuaBase, LuaTable, LuaFunction and attributes. The running of Lua is
// handed to the NLua / KeraLua packages (real Lua 5.4): LuaEnv owns an NLua state, L is its real
// lua_State pointer, and the raw XLua.LuaDLL.Lua functions (LuaDLL.cs) work on that state. C#
// objects passed to Lua go through NLua's translator, so Lua calls their methods (`obj:Method()`).
// Values read from Lua convert to the asked C# type: a Lua function to a LuaFunction or to any
// delegate type (the delegate calls the function), a table to a LuaTable or to an interface that a
// generated bridge (a LuaBase subclass with `static __Create(int, LuaEnv)`) implements.
// As in xLua, the global CS reaches the C# types by their full names (CS.UnityEngine.GameObject,
// CS.VNetMgr.Instance), resolved on first use through NLua's luanet.import_type, and typeof(CS.T)
// gives the System.Type. Strings cross in UTF-8. Lua errors surface as LuaException with the Lua
// message and traceback. One thread only, as in xLua.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using KeraLua;

namespace XLua
{
    public enum GenFlag
    {
        No = 0,
        GCOptimize = 1
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Interface | AttributeTargets.Delegate | AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
    public class LuaCallCSharpAttribute : Attribute
    {
        public LuaCallCSharpAttribute(GenFlag flag = GenFlag.No) { Flag = flag; }
        public GenFlag Flag { get; }
    }

    [AttributeUsage(AttributeTargets.Interface | AttributeTargets.Delegate | AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
    public class CSharpCallLuaAttribute : Attribute
    {
    }

    public class LuaException : Exception
    {
        public LuaException(string message) : base(message) { }
    }

    public class LuaEnv : IDisposable
    {
        internal const string GetHelper = "standin.pgettable";
        internal const string SetHelper = "standin.psettable";

        readonly NLua.Lua m_Lua;
        bool m_Disposed;

        /// <summary>Registry reference of the error handler that pcalls use (it adds a traceback).</summary>
        public int errorFuncRef;

        public LuaEnv()
        {
            m_Lua = new NLua.Lua();
            KeraLua.Lua s = State;
            s.Encoding = System.Text.Encoding.UTF8;
            Load("return debug.traceback(tostring((...)), 2)", "error handler");
            errorFuncRef = s.Ref(LuaRegistry.Index);
            Load("local t, k = ... return t[k]", GetHelper);
            s.SetField((int)LuaRegistry.Index, GetHelper);
            Load("local t, k, v = ... t[k] = v", SetHelper);
            s.SetField((int)LuaRegistry.Index, SetHelper);
            s.RawGetInteger(LuaRegistry.Index, (long)LuaRegistryIndex.Globals);
            Global = new LuaTable(s.Ref(LuaRegistry.Index), this);
            ((NLua.LuaFunction)m_Lua.DoString(CSTable, "CS")[0]).Call((Func<string, string>)AssemblyOfType);
        }

        // Makes CS: a namespace table whose missing keys become types (imported) or sub-namespaces.
        const string CSTable = @"
            return function(assemblyOf)
                local import_type, load_assembly = luanet.import_type, luanet.load_assembly
                local function space(prefix)
                    return setmetatable({}, { __index = function(t, k)
                        local name = prefix and (prefix .. '.' .. k) or k
                        local assembly = assemblyOf(name)
                        local v
                        if assembly then
                            load_assembly(assembly)
                            v = import_type(name)
                        else
                            v = space(name)
                        end
                        rawset(t, k, v)
                        return v
                    end })
                end
                CS = space(nil)
                typeof = luanet.ctype
            end";

        // The name of the loaded assembly that defines the type of this full name, or null.
        static string AssemblyOfType(string fullName)
        {
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (a.IsDynamic) continue;
                if (a.GetType(fullName, false) != null) return a.GetName().Name;
            }
            return null;
        }

        internal KeraLua.Lua State
        {
            get
            {
                if (m_Disposed) throw new ObjectDisposedException(nameof(LuaEnv), "the LuaEnv has been disposed");
                return m_Lua.State;
            }
        }

        internal bool Alive => !m_Disposed;

        /// <summary>The real lua_State pointer.</summary>
        public IntPtr L => State.Handle;

        public LuaTable Global { get; }

        void Load(string chunk, string name)
        {
            if (State.LoadString(chunk, name) != LuaStatus.OK) ThrowExceptionFromError(State.GetTop() - 1);
        }

        /// <summary>Runs a chunk; its return values come back converted (tables as LuaTable, functions as LuaFunction).</summary>
        public object[] DoString(string chunk, string chunkName = "chunk", LuaTable env = null)
        {
            KeraLua.Lua s = State;
            int oldTop = s.GetTop();
            int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
            if (s.LoadString(chunk, chunkName) != LuaStatus.OK) ThrowExceptionFromError(oldTop);
            if (env != null)
            {
                Push(env);
                s.SetUpValue(-2, 1);
            }
            if (s.PCall(0, -1, errFunc) != LuaStatus.OK) ThrowExceptionFromError(oldTop);
            return Results(errFunc + 1, oldTop);
        }

        // The values from index `first` to the top, converted; the stack is then set back to oldTop.
        internal object[] Results(int first, int oldTop)
        {
            int top = State.GetTop();
            var results = new object[Math.Max(0, top - first + 1)];
            for (int i = first; i <= top; i++) results[i - first] = ToObject(i, typeof(object));
            State.SetTop(oldTop);
            return results;
        }

        /// <summary>Throws the error on top of the stack as a LuaException after setting the stack back to oldTop.</summary>
        public void ThrowExceptionFromError(int oldTop)
        {
            KeraLua.Lua s = State;
            object err = s.Type(-1) == LuaType.String || s.Type(-1) == LuaType.Number ? s.ToString(-1, false) : ToObject(-1, typeof(object));
            s.SetTop(oldTop);
            throw new LuaException(err?.ToString() ?? "(null)");
        }

        internal void Push(object value)
        {
            if (value == null) State.PushNil();
            else if (value is LuaBase lb) State.RawGetInteger(LuaRegistry.Index, lb.Reference);
            else m_Lua.Push(value);
        }

        // Reads the value at a stack index (the stack is left as it was) as the given type.
        internal object ToObject(int index, Type type)
        {
            KeraLua.Lua s = State;
            index = s.AbsIndex(index);
            switch (s.Type(index))
            {
                case LuaType.None:
                case LuaType.Nil:
                    return Convert(null, type);
                case LuaType.Function:
                    if (typeof(Delegate).IsAssignableFrom(type) && type != typeof(Delegate) && type != typeof(MulticastDelegate))
                        return new LuaFunction(RefAt(index), this).ToDelegate(type);
                    return Convert(new LuaFunction(RefAt(index), this), type);
                case LuaType.Table:
                    if (type.IsInterface && !type.IsAssignableFrom(typeof(LuaTable)))
                        return Bridge(type, RefAt(index));
                    return Convert(new LuaTable(RefAt(index), this), type);
                case LuaType.Boolean:
                    return Convert(s.ToBoolean(index), type);
                case LuaType.Number:
                    return Convert(s.IsInteger(index) ? s.ToInteger(index) : (object)s.ToNumber(index), type);
                case LuaType.String:
                    return Convert(s.ToString(index, false), type);
                default:
                    s.PushCopy(index);
                    return Convert(m_Lua.Pop(), type);
            }
        }

        int RefAt(int index)
        {
            State.PushCopy(index);
            return State.Ref(LuaRegistry.Index);
        }

        object Bridge(Type iface, int reference)
        {
            Type bridge = AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); } })
                .FirstOrDefault(t => iface.IsAssignableFrom(t) && typeof(LuaBase).IsAssignableFrom(t) && t.GetMethod("__Create", BindingFlags.Public | BindingFlags.Static) != null);
            if (bridge == null)
            {
                State.Unref(LuaRegistry.Index, reference);
                throw new InvalidCastException("no Lua bridge implements " + iface.FullName);
            }
            return bridge.GetMethod("__Create", BindingFlags.Public | BindingFlags.Static).Invoke(null, new object[] { reference, this });
        }

        static object Convert(object value, Type type)
        {
            if (value == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(value)) return value;
            Type t = Nullable.GetUnderlyingType(type) ?? type;
            if (t.IsEnum) return Enum.ToObject(t, System.Convert.ToInt64(value, CultureInfo.InvariantCulture));
            if (value is IConvertible && (t.IsPrimitive || t == typeof(decimal) || t == typeof(string)))
                return System.Convert.ChangeType(value, t, CultureInfo.InvariantCulture);
            if (value is LuaBase lb) lb.Dispose();
            throw new InvalidCastException("a Lua " + value.GetType().Name + " cannot be read as " + type.FullName);
        }

        public void Dispose()
        {
            if (m_Disposed) return;
            m_Lua.Dispose();
            m_Disposed = true;
        }
    }

    public abstract class LuaBase : IDisposable
    {
        protected bool disposed;
        protected readonly int luaReference;
        protected readonly LuaEnv luaEnv;

        public LuaBase(int reference, LuaEnv luaenv)
        {
            luaReference = reference;
            luaEnv = luaenv;
        }

        internal int Reference => luaReference;

        public virtual void Dispose()
        {
            if (disposed) return;
            disposed = true;
            if (luaEnv.Alive) luaEnv.State.Unref(LuaRegistry.Index, luaReference);
        }
    }

    public class LuaTable : LuaBase
    {
        public LuaTable(int reference, LuaEnv luaenv) : base(reference, luaenv) { }

        public void Get<TKey, TValue>(TKey key, out TValue value)
        {
            KeraLua.Lua s = luaEnv.State;
            int oldTop = s.GetTop();
            s.RawGetInteger(LuaRegistry.Index, luaReference);
            luaEnv.Push(key);
            if (LuaDLL.Lua.xlua_pgettable(luaEnv.L, -2) != 0) luaEnv.ThrowExceptionFromError(oldTop);
            try { value = (TValue)luaEnv.ToObject(-1, typeof(TValue)); }
            finally { s.SetTop(oldTop); }
        }

        public TValue Get<TValue>(string key)
        {
            Get(key, out TValue value);
            return value;
        }

        public void Set<TKey, TValue>(TKey key, TValue value)
        {
            KeraLua.Lua s = luaEnv.State;
            int oldTop = s.GetTop();
            int errFunc = LuaDLL.Lua.load_error_func(luaEnv.L, luaEnv.errorFuncRef);
            s.GetField(LuaRegistry.Index, LuaEnv.SetHelper);
            s.RawGetInteger(LuaRegistry.Index, luaReference);
            luaEnv.Push(key);
            luaEnv.Push(value);
            if (s.PCall(3, 0, errFunc) != LuaStatus.OK) luaEnv.ThrowExceptionFromError(oldTop);
            s.SetTop(oldTop);
        }

        public override string ToString() => "table :" + luaReference;
    }

    public class LuaFunction : LuaBase
    {
        public LuaFunction(int reference, LuaEnv luaenv) : base(reference, luaenv) { }

        public object[] Call(params object[] args)
        {
            KeraLua.Lua s = luaEnv.State;
            int oldTop = s.GetTop();
            int errFunc = Prepare(args);
            if (s.PCall(args?.Length ?? 0, -1, errFunc) != LuaStatus.OK) luaEnv.ThrowExceptionFromError(oldTop);
            return luaEnv.Results(errFunc + 1, oldTop);
        }

        int Prepare(object[] args)
        {
            int errFunc = LuaDLL.Lua.load_error_func(luaEnv.L, luaEnv.errorFuncRef);
            luaEnv.State.RawGetInteger(LuaRegistry.Index, luaReference);
            if (args != null)
                foreach (object a in args) luaEnv.Push(a);
            return errFunc;
        }

        // The body of a delegate made from this function: calls it and reads its first result.
        object Invoke(object[] args, Type returnType)
        {
            KeraLua.Lua s = luaEnv.State;
            int oldTop = s.GetTop();
            int errFunc = Prepare(args);
            bool wantsResult = returnType != typeof(void);
            if (s.PCall(args.Length, wantsResult ? 1 : 0, errFunc) != LuaStatus.OK) luaEnv.ThrowExceptionFromError(oldTop);
            try { return wantsResult ? luaEnv.ToObject(-1, returnType) : null; }
            finally { s.SetTop(oldTop); }
        }

        internal Delegate ToDelegate(Type delegateType)
        {
            MethodInfo signature = delegateType.GetMethod("Invoke");
            ParameterExpression[] ps = signature.GetParameters().Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
            Expression args = Expression.NewArrayInit(typeof(object), ps.Select(p => (Expression)Expression.Convert(p, typeof(object))));
            MethodInfo invoke = typeof(LuaFunction).GetMethod(nameof(Invoke), BindingFlags.Instance | BindingFlags.NonPublic);
            Expression call = Expression.Call(Expression.Constant(this), invoke, args, Expression.Constant(signature.ReturnType, typeof(Type)));
            Expression body = signature.ReturnType == typeof(void) ? call : Expression.Convert(call, signature.ReturnType);
            return Expression.Lambda(delegateType, body, ps).Compile();
        }

        public override string ToString() => "function :" + luaReference;
    }
}
