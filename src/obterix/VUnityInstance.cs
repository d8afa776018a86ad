/*
 * Gives each subclass T one lazily created, scene-level instance. The first read of Instance
 * builds a GameObject and adds T, whose Awake records it, while any later T in the scene destroys
 * its own GameObject. Subclasses hook _OnCreate and _OnDestroy, which run once around that
 * instance's life.
 */
using UnityEngine;

namespace obterix
{
    public class VUnityInstance<T> : MonoBehaviour where T : VUnityInstance<T>
    {
        private static T instance__ = null;

        public static T Instance
        {
            get {
                if(instance__ == null)
                {
                    // AddComponent runs Awake at once on the new active object, so instance__ is
                    // set before the return below.
                    var gameObj = new GameObject(typeof(T).Name);
                    gameObj.AddComponent<T>();
                }
                return instance__;
            }
        }

        public static bool HasInstance
        {
            get {
                return instance__ != null;
            }
        }

        public static void Destroy()
        {
            if (instance__ != null)
            {
                (instance__ as VUnityInstance<T>)._OnDestroy();
                var inst = instance__;
                // Clearing the field before DestroyImmediate makes the OnDestroy callback skip its
                // body, so _OnDestroy does not run twice.
                instance__ = null;
                DestroyImmediate(inst.gameObject);
                GCMgr.SetFieldsNull_WithoutStatic<T>(inst);
            }
        }

        public void Awake()
        {
            if (instance__ != null)
            {
                if (instance__ != this) {
                    DestroyImmediate(this.gameObject);
                    return;
                }
            } else {
                instance__ = this as T;
                // Detaching to the root lets DontDestroyOnLoad below take effect, as Unity keeps
                // only root objects across scene loads.
                instance__.transform.parent = null;
                (instance__ as VUnityInstance<T>)._OnCreate();
            }
        }
        
        protected virtual void _OnCreate(){}

        protected virtual void _OnDestroy(){}

        protected virtual void _OnFind(){}

        public void OnDestroy()
        {
            if (instance__ != null && instance__ == this) { 
                (instance__ as VUnityInstance<T>)._OnDestroy();
                GCMgr.SetFieldsNull_WithoutStatic<T>(instance__);
                instance__ = null;
            }
        }

        public void DontDestroyOnLoad()
        {
            DontDestroyOnLoad(this.gameObject);
        }
    }
}
