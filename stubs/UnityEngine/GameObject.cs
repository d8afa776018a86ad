// Stand-in for UnityEngine.GameObject: a named node with a Transform and a list of components,
// SetActive with activeSelf / activeInHierarchy (firing Awake / OnEnable / OnDisable through the
// stand-in player loop), AddComponent / GetComponent*, Find by name or path, tags and primitives.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        // A prefab asset (loaded by Resources or an asset bundle) lives outside the scene: none of
        // its scripts run until it is instantiated.
        internal bool m_IsAsset;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false) { }

        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type t in components) AddComponent(t);
        }

        internal GameObject(string name, bool isAsset, bool rect = false)
        {
            this.name = name;
            m_IsAsset = isAsset;
            Transform t = rect ? new RectTransform() : new Transform();
            t.m_GameObject = this;
            m_Components.Add(t);
            if (!isAsset) Engine.AddRoot(this);
        }

        public Transform transform => (Transform)m_Components[0];
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is stored here. Unity throws when the tag is not defined in the tag manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is stored here. Unity refuses a layer outside 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public bool isStatic { get; set; }
        public bool activeSelf => m_ActiveSelf;

        public bool activeInHierarchy
        {
            get
            {
                Transform t = transform;
                while (true)
                {
                    if (!t.m_GameObject.m_ActiveSelf) return false;
                    if (t.m_Parent == null) return !m_IsAsset && !t.m_GameObject.m_IsAsset;
                    t = t.m_Parent;
                }
            }
        }

        internal bool IsAssetTree => transform.root.gameObject.m_IsAsset;

        public bool CompareTag(string t) => tag == t;

        public void SetActive(bool value)
        {
            if (m_Destroyed || m_ActiveSelf == value) return;
            bool parentActive = transform.m_Parent == null ? !IsAssetTree : transform.m_Parent.gameObject.activeInHierarchy;
            m_ActiveSelf = value;
            if (!parentActive) return;
            if (value) Engine.Activate(this);
            else Engine.Deactivate(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type.IsAbstract) throw new ArgumentException("Cannot add an abstract component " + type.Name);
            if (type == typeof(RectTransform) && !(transform is RectTransform)) MakeRectTransform();
            if (typeof(Transform).IsAssignableFrom(type))
                return transform;
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && GetComponent(req) == null) AddComponent(req);
            // DisallowMultipleComponent is not checked here, so a second copy of such a component
            // is still added. Unity refuses to add it.
            Component c = (Component)Activator.CreateInstance(type, true);
            AttachComponent(c);
            if (activeInHierarchy) Engine.AwakeAndEnable(c);
            return c;
        }

        // A UI component turns the plain Transform into a RectTransform, keeping place and children.
        void MakeRectTransform()
        {
            Transform old = transform;
            var rt = new RectTransform { m_GameObject = this, m_Parent = old.m_Parent };
            rt.m_LocalPosition = old.m_LocalPosition;
            rt.m_LocalRotation = old.m_LocalRotation;
            rt.m_LocalScale = old.m_LocalScale;
            rt.m_Children.AddRange(old.m_Children);
            foreach (Transform c in rt.m_Children) c.m_Parent = rt;
            if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
            m_Components[0] = rt;
        }

        internal void AttachComponent(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
        }

        internal int IndexOfComponent(Component c) => m_Components.IndexOf(c);

        internal Component GetComponentAtIndex(int i) => m_Components[i];

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && c.GetType().Name == type) return c;
            return null;
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T[] GetComponents<T>() => m_Components.Where(c => !c.m_Destroyed).OfType<T>().ToArray();

        public Component[] GetComponents(Type type) => m_Components.Where(c => !c.m_Destroyed && type.IsInstanceOfType(c)).ToArray();

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            results.AddRange(GetComponents<T>());
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);

        public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            foreach (GameObject go in SelfAndDescendants(includeInactive))
            {
                Component c = go.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive) =>
            SelfAndDescendants(includeInactive).SelectMany(go => go.GetComponents<T>()).ToArray();

        public void GetComponentsInChildren<T>(List<T> results) => GetComponentsInChildren(false, results);

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            results.AddRange(GetComponentsInChildren<T>(includeInactive));
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) =>
            SelfAndDescendants(includeInactive).SelectMany(go => go.GetComponents(type)).ToArray();

        public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));

        /// <summary>
        /// This walk looks at every ancestor, active or not. Unity's overload without
        /// includeInactive only returns components on active objects.
        /// </summary>
        public Component GetComponentInParent(Type type)
        {
            for (Transform t = transform; t != null; t = t.m_Parent)
            {
                Component c = t.gameObject.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }

        public T[] GetComponentsInParent<T>() => GetComponentsInParent<T>(false);

        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            var list = new List<T>();
            for (Transform t = transform; t != null; t = t.m_Parent)
                if (includeInactive || t.gameObject.activeInHierarchy) list.AddRange(t.gameObject.GetComponents<T>());
            return list.ToArray();
        }

        // Depth-first, parents before children; inactive branches are skipped unless asked for.
        internal IEnumerable<GameObject> SelfAndDescendants(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy && !IsAssetTree) yield break;
            var stack = new Stack<Transform>();
            stack.Push(transform);
            while (stack.Count > 0)
            {
                Transform t = stack.Pop();
                if (t.m_GameObject.m_Destroyed) continue;
                if (!includeInactive && !t.m_GameObject.m_ActiveSelf) continue;
                yield return t.m_GameObject;
                for (int i = t.m_Children.Count - 1; i >= 0; i--) stack.Push(t.m_Children[i]);
            }
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null);

        public void SendMessage(string methodName, object value)
        {
            foreach (Component c in m_Components.ToArray())
                if (c is MonoBehaviour mb) Engine.CallMessage(mb, methodName, value);
        }

        public void BroadcastMessage(string methodName, object value = null)
        {
            foreach (GameObject go in SelfAndDescendants(false).ToList()) go.SendMessage(methodName, value);
        }

        /// <summary>Finds an active object by name, or by a path such as "UIRoot/Top2/LoadImag".</summary>
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            string trimmed = name.TrimStart('/');
            int slash = trimmed.IndexOf('/');
            if (slash >= 0)
            {
                string rootName = trimmed.Substring(0, slash), rest = trimmed.Substring(slash + 1);
                foreach (GameObject root in Engine.Roots())
                {
                    if (root.name != rootName || !root.activeInHierarchy) continue;
                    Transform t = root.transform.Find(rest);
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                if (name.StartsWith("/")) return null;
                foreach (GameObject go in Engine.ActiveSceneObjects())
                {
                    if (go.name != rootName) continue;
                    Transform t = go.transform.Find(rest);
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            foreach (GameObject go in Engine.ActiveSceneObjects())
                if (go.name == trimmed) return go;
            return null;
        }

        public static GameObject FindWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);

        /// <summary>
        /// Here a tag that is not defined just matches nothing, giving an empty array, or null from
        /// FindWithTag. Unity throws for such a tag.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.ActiveSceneObjects().Where(g => g.tag == tag).ToArray();

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            go.AddComponent<MeshFilter>();
            go.AddComponent<MeshRenderer>();
            // Here every shape but Sphere gets a BoxCollider, and no mesh or material is set.
            // Unity gives Capsule and Cylinder a CapsuleCollider and Plane and Quad a
            // MeshCollider, and fills in the mesh and a default material.
            if (type == PrimitiveType.Sphere) go.AddComponent<SphereCollider>();
            else go.AddComponent<BoxCollider>();
            return go;
        }
    }

    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }
}
