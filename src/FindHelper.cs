using UnityEngine;

/// <summary>
/// Finds a child by path, or by name anywhere below, depth first.
/// </summary>
public static class FindHelper
{
    public static Transform FindChild(Transform parent, string name)
    {
        Transform found = parent.Find(name);
        if (found != null)
        {
            return found;
        }
        for (int i = 0; i < parent.childCount; i++)
        {
            found = FindChild(parent.GetChild(i), name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }
}
