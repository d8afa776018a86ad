using System;
using LitJson;
using UnityEngine;

/// <summary>
/// 地理K点管理器: the geography step of loading a geography lesson, run after the common
/// resolvers and before the models are built.
/// </summary>
public class GeographyKnowledgeManager : MonoBehaviour
{
    public static GeographyKnowledgeManager instance;

    /// <summary>
    /// Geography lessons carry no section of their own beyond the common ones, so there is
    /// nothing to create or register here; onDone hands back to the knowledge manager for the
    /// models.
    /// </summary>
    public void LoadGeographyKnowledgeJson(JsonData ckbase, Action<int, GameObject> saveGameObject, Action onDone)
    {
        if (onDone != null)
        {
            onDone();
        }
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }
}
