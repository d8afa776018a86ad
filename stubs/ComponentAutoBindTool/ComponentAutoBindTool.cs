// Stand-in for ComponentAutoBindTool: a component holding a list of components bound in the
// prefab, handed out by index. The prefab format names an object by its path, which gives its
// Transform: a bound Transform stands for its object, so asking for another component type
// returns that object's component of the type. An index out of range fails as list indexing does,
// and a component of the wrong type fails as a cast does.
using System;
using System.Collections.Generic;
using UnityEngine;

public class ComponentAutoBindTool : MonoBehaviour
{
    public List<Component> bindComponents = new List<Component>();

    public T GetBindComponent<T>(int index) where T : Component
    {
        Component c = bindComponents[index];
        if (c is Transform && !(c is T) && c != null)
        {
            T found = c.GetComponent<T>();
            if (found == null) throw new InvalidCastException("ComponentAutoBindTool on " + name + ": " + c.name + " has no " + typeof(T).Name);
            return found;
        }
        return (T)c;
    }
}
