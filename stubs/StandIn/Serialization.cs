// The stand-in of the engine's serialization, used by Instantiate (copy an object tree with its
// components) and by the prefab reader. As in the engine, a component's serialized fields are
// its public fields and those marked [SerializeField] (stand-in library types: all their own
// fields), of serializable types; references to objects inside the copied tree point at the copy,
// other references stay; events' runtime listeners and delegates are not copied.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using Object = UnityEngine.Object;

namespace StandIn
{
    public static class Serialization
    {
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        static readonly Assembly s_StubAssembly = typeof(Object).Assembly;

        // Fields of the engine's own base classes that are state, not data (Behaviour.enabled is data).
        static bool IsEngineBase(Type t) =>
            t == typeof(Object) || t == typeof(Component) || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(RectTransform);

        public static FieldInfo[] SerializedFields(Type type)
        {
            lock (s_Fields)
            {
                if (s_Fields.TryGetValue(type, out FieldInfo[] cached)) return cached;
                var list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(object) && !IsEngineBase(t); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsInitOnly || f.IsNotSerialized || f.IsLiteral) continue;
                        bool ours = t.Assembly == s_StubAssembly;
                        if (!f.IsPublic && !ours && f.GetCustomAttribute<SerializeField>() == null) continue;
                        if (!IsSerializableType(f.FieldType, ours)) continue;
                        list.Add(f);
                    }
                }
                return s_Fields[type] = list.ToArray();
            }
        }

        static bool IsSerializableType(Type t, bool lenient)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t)) return false;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), lenient);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0], lenient);
            if (t.IsInterface || t.IsAbstract || t.IsPointer || t == typeof(object)) return false;
            if (typeof(IDictionary).IsAssignableFrom(t) || typeof(IEnumerable).IsAssignableFrom(t)) return false;
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            if (t.IsValueType && t.Assembly == s_StubAssembly) return true;
            return t.IsSerializable || (lenient && t.IsValueType);
        }

        /// <summary>Copies obj's serialized data; map turns references inside the copied tree into the copy's.</summary>
        public static object CopyValue(object value, Type type, Func<Object, Object> map, int depth = 0)
        {
            if (value == null) return null;
            if (value is Object o) return map(o);
            if (type.IsPrimitive || type.IsEnum || value is string || type == typeof(decimal)) return value;
            if (depth > 10) return null;
            if (value is Array arr)
            {
                Type et = type.IsArray ? type.GetElementType() : arr.GetType().GetElementType();
                Array copy = Array.CreateInstance(et, arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), et, map, depth + 1), i);
                return copy;
            }
            if (value is IList list && type.IsGenericType)
            {
                Type et = type.GetGenericArguments()[0];
                var copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list) copy.Add(CopyValue(item, et, map, depth + 1));
                return copy;
            }
            Type vt = value.GetType();
            object target = vt.IsValueType ? value : Activator.CreateInstance(vt, true);
            foreach (FieldInfo f in SerializedFields(vt))
                f.SetValue(target, CopyValue(f.GetValue(value), f.FieldType, map, depth + 1));
            return target;
        }

        public static void CopyFields(object from, object to, Func<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
                f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map));
        }
    }

    /// <summary>Object.Instantiate of a GameObject tree.</summary>
    public static class PrefabCloner
    {
        public static GameObject Clone(GameObject source, Transform parent, bool worldPositionStays)
        {
            var map = new Dictionary<Object, Object>();
            GameObject root = CopyTree(source, map, null);
            Object Map(Object o) => o != null && map.TryGetValue(o, out Object c) ? c : o;
            foreach (var pair in map.ToList())
                if (pair.Key is Component from && !(from is Transform))
                    Serialization.CopyFields(from, pair.Value, Map);
            root.name = source.name + "(Clone)";
            foreach (GameObject g in root.SelfAndDescendants(true)) g.m_IsAsset = false;
            if (parent != null) root.transform.SetParent(parent, worldPositionStays);
            else Engine.AddRoot(root);
            if (root.activeInHierarchy) Engine.Activate(root);
            return root;
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map, Transform parent)
        {
            var go = new GameObject(src.name, true, src.transform is RectTransform)
            {
                tag = src.tag,
                layer = src.layer,
                m_ActiveSelf = src.m_ActiveSelf,
            };
            Transform st = src.transform, dt = go.transform;
            dt.m_LocalPosition = st.m_LocalPosition;
            dt.m_LocalRotation = st.m_LocalRotation;
            dt.m_LocalScale = st.m_LocalScale;
            if (st is RectTransform srt && dt is RectTransform drt)
            {
                drt.anchorMin = srt.anchorMin;
                drt.anchorMax = srt.anchorMax;
                drt.pivot = srt.pivot;
                drt.sizeDelta = srt.sizeDelta;
            }
            if (parent != null)
            {
                dt.m_Parent = parent;
                parent.m_Children.Add(dt);
            }
            map[src] = go;
            map[st] = dt;
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)copy).m_Enabled = b.m_Enabled;
                go.AttachComponent(copy);
                map[c] = copy;
            }
            foreach (Transform child in st.m_Children)
                if (!child.m_GameObject.m_Destroyed) CopyTree(child.m_GameObject, map, dt);
            return go;
        }
    }
}
