using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// The lesson's UI canvas. It makes the lesson's 2D objects (texts, images, videos, buttons, the
/// science guide, QA gap and explain panels, model carousels, drag containers and the special
/// chemistry experiment) from their prefabs under <see cref="m_UIParent"/>, and keeps every UI
/// object of the lesson in <see cref="m_UITargets"/> until <see cref="ClearUI"/>. Texts, images,
/// videos and buttons are named after their id in the lesson data.
/// </summary>
public class CKUIManager : MonoBehaviour
{
    /// <summary>
    /// Prefab of the science guide window; its text and audio come from the lesson data.
    /// </summary>
    private const string GuideInterfacePath = "K/ScienceGudieWindow";

    /// <summary>
    /// Every UI object of the current lesson, made here or added by the sports managers.
    /// </summary>
    public List<GameObject> m_UITargets = new List<GameObject>();

    /// <summary>
    /// Where the lesson's UI objects are placed.
    /// </summary>
    public GameObject m_UIParent;

    /// <summary>
    /// Destroys every UI object of the lesson.
    /// </summary>
    public void ClearUI()
    {
        for (int i = m_UITargets.Count - 1; i >= 0; i--)
        {
            if (m_UITargets[i] != null)
            {
                Destroy(m_UITargets[i]);
            }
        }
        m_UITargets.Clear();
    }

    public GameObject CreateText(string path, CKTextInfo info)
    {
        GameObject go = Create(path, info.m_id);
        if (go != null)
        {
            go.GetComponent<CKText>().InitText(info);
        }
        return go;
    }

    public GameObject CreateImage(string path, CKImageInfo info)
    {
        GameObject go = Create(path, info.m_id);
        if (go != null)
        {
            go.GetComponent<CKImage>().InitImage(info);
        }
        return go;
    }

    public GameObject CreateVideo(string path, CKVideoInfo info)
    {
        GameObject go = Create(path, info.m_id);
        if (go != null)
        {
            go.GetComponent<CKVideo>().InitVideoPlayer(info);
        }
        return go;
    }

    public GameObject CreateButton(string path, CKButtonInfo info)
    {
        GameObject go = Create(path, info.m_id);
        if (go != null)
        {
            go.GetComponent<CKButton>().InitButton(info);
        }
        return go;
    }

    /// <summary>
    /// Makes the science guide window showing <paramref name="text"/> with the voice clip at
    /// <paramref name="audioPath"/>.
    /// </summary>
    public GameObject CreateGuideInterface(string text, string audioPath)
    {
        GameObject go = Create(GuideInterfacePath);
        if (go != null)
        {
            go.GetComponent<ScienceGudieWindow>().Init(text, audioPath);
        }
        return go;
    }

    public GameObject CreatePanelGap(string path, JsonData info)
    {
        GameObject go = Create(path);
        if (go != null)
        {
            go.GetComponent<CKnowledgeQAPanelGap>().SetPanelInfo(info);
            // A QA page is shown by the QA manager when its turn comes.
            go.SetActive(false);
        }
        return go;
    }

    public GameObject CreatePanelExplain(string path, JsonData info)
    {
        GameObject go = Create(path);
        if (go != null)
        {
            go.GetComponent<CKnowledgeQAPanelDescBase>().SetPanelInfo(info);
            // A QA page is shown by the QA manager when its turn comes.
            go.SetActive(false);
        }
        return go;
    }

    public GameObject CreateModelContainer(string path, CKModelContainerInfo info)
    {
        GameObject go = Create(path);
        if (go != null)
        {
            go.GetComponent<CKModelContainer>().InitContainer(info);
        }
        return go;
    }

    public GameObject CreateModelDragContainer(string path, CKModelDragContainerInfo info)
    {
        GameObject go = Create(path);
        if (go != null)
        {
            go.GetComponent<CKModelDragContainer>().Init(info);
        }
        return go;
    }

    /// <summary>
    /// Makes the special chemistry experiment: the guide cartoon, the step panels, the summary
    /// image and the discussion.
    /// </summary>
    public GameObject CreateSpecialChemistryPanel(string path, JsonData guideInfo, List<CKSpecialChemistryInfo> panelInfos,
        string summaryUrl, CKSpecialChemistryDiscussInfo discussInfo)
    {
        GameObject go = Create(path);
        if (go != null)
        {
            go.GetComponent<CKSpecialChemistryManager>().Init(guideInfo, panelInfos, summaryUrl, discussInfo);
        }
        return go;
    }

    /// <summary>
    /// Like <see cref="Create(string)"/>, named after the lesson object's id (as the cameras and
    /// models are), so that each one can be told apart.
    /// </summary>
    private GameObject Create(string path, int id)
    {
        GameObject go = Create(path);
        if (go != null)
        {
            go.name = id.ToString();
        }
        return go;
    }

    /// <summary>
    /// Copies the prefab at Resources/<paramref name="path"/> under the UI parent and records it;
    /// a missing prefab gives null.
    /// </summary>
    public GameObject Create(string path)
    {
        GameObject prefab = Resources.Load<GameObject>(path);
        if (prefab == null)
        {
            DebugHelper.LogError("CKUIManager: no prefab " + path);
            return null;
        }
        GameObject go = UIHelper.AddUIChild(prefab, m_UIParent);
        if (go != null)
        {
            m_UITargets.Add(go);
        }
        return go;
    }
}
