using System;
using UnityEngine;

/// <summary>
/// Makes a copy of a prefab or template under a parent, named like the template. A missing
/// template gives null.
/// </summary>
public static class UIHelper
{
    public static GameObject AddChild(GameObject prefab, GameObject parent)
    {
        if (prefab == null || parent == null)
        {
            Debug.LogError("UIHelper.AddChild: prefab or parent is null");
            return null;
        }
        GameObject child = UnityEngine.Object.Instantiate(prefab, parent.transform);
        child.name = prefab.name;
        return child;
    }

    /// <summary>
    /// A UI copy: placed at the parent's origin and shown, or left hidden when active is false.
    /// </summary>
    public static GameObject AddUIChild(GameObject prefab, GameObject parent, bool active = true)
    {
        GameObject child = AddChild(prefab, parent);
        if (child != null)
        {
            child.transform.localPosition = Vector3.zero;
            child.transform.localScale = Vector3.one;
            child.SetActive(active);
        }
        return child;
    }

    public static GameObject AddUIChild(GameObject prefab, GameObject parent, Action<GameObject> onAdded)
    {
        GameObject child = AddUIChild(prefab, parent);
        if (child != null && onAdded != null)
        {
            onAdded(child);
        }
        return child;
    }
}
