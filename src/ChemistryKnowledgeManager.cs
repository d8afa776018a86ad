using System;
using LitJson;
using UnityEngine;

/// <summary>
/// The chemistry step of a chemistry lesson's load, between the common resolvers and the models.
/// It is a plain object that exists from the start, so the loaders call it without creating it
/// first (unlike the geography and science managers, which CKnowledgeManager adds as components).
/// </summary>
public class ChemistryKnowledgeManager
{
    public static ChemistryKnowledgeManager instance = new ChemistryKnowledgeManager();

    /// <summary>
    /// Chemistry lessons keep their apparatus where the lesson places it: there is no model
    /// transform to prepare, so the models are built (onDone) straight away. Everything else in
    /// the config has already been read by CKnowledgeManager.
    /// </summary>
    public void LoadChemistryKnowledgeJson(JsonData ckbase, Action<int, GameObject> saveObject, Action onDone)
    {
        if (onDone != null)
        {
            onDone();
        }
    }
}
