using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 科普K点管理器: builds the parts of a science lesson that the common resolvers do not: the
/// 3D-tracked slots and the list of pictures dragged onto them, the experiment panels and the
/// picture lists. Each object is registered under its config id through the callback.
/// </summary>
public class ScienceKnowledgeManager : MonoBehaviour
{
    public static ScienceKnowledgeManager instance;

    /// <summary>
    /// Drop picture objectid to the lesson event raised when it is dropped on its slot.
    /// </summary>
    public Dictionary<string, string> dropImageEventID = new Dictionary<string, string>();

    /// <summary>
    /// The list the drop pictures sit in; UIDropAndScience finds it by the name ScienceDrop and
    /// expects "Scroll View/Viewport/Content" inside.
    /// </summary>
    private const string DropListPath = "K/ScienceDrop";

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    /// <summary>
    /// Builds the experiment panels ("experimentinfo") and the picture lists ("expitemlist"),
    /// then hands back to the knowledge manager through onDone.
    /// </summary>
    public void LoadScienceKnowledgeJson(JsonData ckbase, Action<int, GameObject> objcallback, Action onDone)
    {
        if (ckbase.Contains("experimentinfo"))
        {
            ResolverExperimentPanel(ckbase["experimentinfo"], objcallback);
        }
        if (ckbase.Contains("expitemlist"))
        {
            ResolverExpItemList(ckbase["expitemlist"], objcallback);
        }
        if (onDone != null)
        {
            onDone();
        }
    }

    /// <summary>
    /// One slot per "imageinfo_slot" entry: a UI image from "path" that follows the 3D point
    /// "pos" as seen by camera "cameraid" and takes the drop picture whose objectid is its
    /// "objectid". "size" and the hint picture "url" are optional.
    /// </summary>
    public void ResolverImageSciene(JsonData slots, Action<int, GameObject> objcallback)
    {
        for (int i = 0; i < slots.Count; i++)
        {
            JsonData curr = slots[i];
            string path = curr.TryParse("path");
            if (string.IsNullOrEmpty(path))
            {
                DebugHelper.LogError("ResolverImageSciene Path is Null!");
                continue;
            }
            int id = int.Parse(curr["id"].ToString());
            int objectId = int.Parse(curr["objectid"].ToString());
            int cameraId;
            int.TryParse(curr.TryParse("cameraid"), out cameraId);

            GameObject slot = CreateUI(path, id);
            slot.GetComponent<UISlotAndScience>().GetAboutId(objectId, curr["pos"].JsonToVector3(), cameraId);
            if (curr.Contains("size"))
            {
                slot.GetComponent<RectTransform>().sizeDelta = curr["size"].JsonToVector2();
            }
            string url = curr.TryParse("url");
            if (!string.IsNullOrEmpty(url))
            {
                Image image = slot.GetComponent<Image>();
                Singleton<NetworkMgr>.GetInst().GetSprite(url, (isSuccess, msg, sprite) =>
                {
                    image.sprite = sprite;
                });
            }
            objcallback(id, slot);
        }
    }

    /// <summary>
    /// Fills the drop list with one picture per "imagedrop" entry (item prefab "path", picture
    /// "url", "objectid" of its slot, "eventid" raised on a match) and records the events in
    /// dropImageEventID.
    /// </summary>
    public void ResolverDeopImageSciene(JsonData drops, Action<int, GameObject> objcallback)
    {
        dropImageEventID.Clear();
        if (drops.Count <= 0)
        {
            return;
        }
        GameObject list = CKnowledgeManager.instance.m_KUIManager.Create(DropListPath);
        list.name = "ScienceDrop";
        GameObject content = list.transform.Find("Scroll View").GetChild(0).GetChild(0).gameObject;

        for (int i = 0; i < drops.Count; i++)
        {
            JsonData curr = drops[i];
            string path = curr.TryParse("path");
            if (string.IsNullOrEmpty(path))
            {
                DebugHelper.LogError("ResolverDeopImageSciene Path is Null!");
                continue;
            }
            int id = int.Parse(curr["id"].ToString());
            DropImageInfo info = new DropImageInfo(curr.TryParse("eventid"), curr.TryParse("url") ?? string.Empty, curr.TryParse("objectid"));

            GameObject item = UIHelper.AddUIChild(Resources.Load(path, typeof(GameObject)) as GameObject, content);
            item.name = item.name + id;
            UIDropAndScience drop = item.GetComponent<UIDropAndScience>();
            drop.m_ImgSort = item.transform.GetSiblingIndex();
            drop.InitUIDrop(info);
            dropImageEventID[info.objectId] = info.eventId;
            objcallback(id, item);
        }
    }

    /// <summary>
    /// Experiment panels (prefab "path"; "icon" under K/Experiment, "title", picture "imgurl",
    /// "text"), hidden until their event shows them.
    /// </summary>
    private void ResolverExperimentPanel(JsonData panels, Action<int, GameObject> objcallback)
    {
        for (int i = 0; i < panels.Count; i++)
        {
            JsonData curr = panels[i];
            ExpanelInfo info = new ExpanelInfo();
            info.path = curr.TryParse("path");
            if (string.IsNullOrEmpty(info.path))
            {
                DebugHelper.LogError("ResolverExperimentPanel Path is Null!");
                continue;
            }
            info.m_id = int.Parse(curr["id"].ToString());
            int eventId;
            if (int.TryParse(curr.TryParse("eventid"), out eventId))
            {
                info.m_EventID = eventId;
            }
            info.m_sIconPath = curr.TryParse("icon") ?? string.Empty;
            info.m_sTitle = curr.TryParse("title") ?? string.Empty;
            info.m_sContentImageUrl = curr.TryParse("imgurl") ?? string.Empty;
            info.m_sContentText = curr.TryParse("text") ?? string.Empty;

            GameObject panel = CreateUI(info.path, info.m_id);
            panel.GetComponent<ExperimentPanel>().InitExperimentPanel(info);
            panel.SetActive(false);
            objcallback(info.m_id, panel);
        }
    }

    /// <summary>
    /// Picture lists (prefab "path", "eventid", "items" of "id", "name" and picture "url"); the
    /// list and each of its items are registered.
    /// </summary>
    private void ResolverExpItemList(JsonData lists, Action<int, GameObject> objcallback)
    {
        for (int i = 0; i < lists.Count; i++)
        {
            JsonData curr = lists[i];
            ExpItemListInfo info = new ExpItemListInfo();
            info.m_sResName = curr.TryParse("path");
            if (string.IsNullOrEmpty(info.m_sResName))
            {
                DebugHelper.LogError("ResolverExpItemList Path is Null!");
                continue;
            }
            info.m_id = int.Parse(curr["id"].ToString());
            int.TryParse(curr.TryParse("eventid"), out info.m_eventid);
            JsonData items = curr["items"];
            for (int j = 0; j < items.Count; j++)
            {
                ListItemInfo item = new ListItemInfo();
                int.TryParse(items[j].TryParse("id"), out item.m_ID);
                item.m_strItemName = items[j].TryParse("name") ?? string.Empty;
                item.m_strImageURL = items[j].TryParse("url") ?? string.Empty;
                info.m_ListItemInfos.Add(item);
            }

            GameObject list = CreateUI(info.m_sResName, info.m_id);
            list.GetComponent<ExpItemList>().InitExpItemList(info, objcallback);
            objcallback(info.m_id, list);
        }
    }

    /// <summary>
    /// A copy of the prefab under the lesson UI, named with the id and cleared with the lesson UI.
    /// </summary>
    private GameObject CreateUI(string path, int id)
    {
        GameObject go = CKnowledgeManager.instance.m_KUIManager.Create(path);
        go.name = go.name + id;
        return go;
    }
}
