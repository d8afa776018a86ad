/*
 * Builds and steps through an ordered series of knowledge Q&A panels described by JSON.
 * SetQAPanelList stores the ordered entries, each with "id" and "type", and registers subject data
 * for type "10000" entries. SetQAPanelInfo fills panelsInfo, the lookup that the Create methods
 * read by section name or subject id. OnEnterKnoledge must follow that setup: it starts an empty
 * panel cache and builds the first panel. The prev and next handlers move currentPanelIndex by one
 * and call CreatePanel, which reuses a cached instance or instantiates a prefab under m_UIParent,
 * and OnExitKnoledge destroys every cached instance and drops all data.
 */
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 知识问答管理类
/// </summary>
public class CKnowledgeQAMgr : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it refers to whichever instance woke last.
    /// </summary>
    public static CKnowledgeQAMgr instance;
    [SerializeField] private GameObject m_UIParent;
    /// <summary>
    /// Cache of built panels, kept index-aligned with panelsList: a failed entry or an id "0" entry
    /// stores null so later indices still line up.
    /// </summary>
    private List<GameObject> lsPanels;
    private int currentPanelIndex = 0;
    private GameObject currentPanel;
    /// <summary>
    /// Ordered entries from SetQAPanelList; each needs string "id" and "type", and "remark" is read
    /// when building fails.
    /// </summary>
    private JsonData panelsList;
    /// <summary>
    /// Keyed by section name (such as "panel_list_b") or by subject id; SetQAPanelInfo is the only
    /// place that adds to it.
    /// </summary>
    private Dictionary<string, JsonData> panelsInfo;

    private void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start ()
	{
	    // Navigation is driven by events 3052 (previous) and 3053 (next); both handlers read
	    // panelsList.Count, so they expect SetQAPanelList to have run.
	    Singleton<EventMgr>.GetInst().AddEventListener(3052, PrevBtnOnClick);
	    Singleton<EventMgr>.GetInst().AddEventListener(3053, NextBtnOnClick);
	}

    /// <summary>
    /// Returns the panel for currentPanelIndex. The index only moves by one or back to 0, so an
    /// index equal to lsPanels.Count means the entry was never visited and exactly one slot is
    /// appended, while a smaller index reuses the cached slot. Event 3080 gets true whenever no
    /// panel object results. Example: visiting entries 0, 1 and 2 and then going back to 1 reuses
    /// lsPanels[1] without instantiating again.
    /// </summary>
    private GameObject CreatePanel()
    {
        GameObject pageObject = null;
        JsonData listData = this.panelsList[currentPanelIndex];
        string panelID = (string)listData["id"];
        string panelType = (string)listData["type"];
        // Revisit path: an id "0" entry repeats its reset and notify on every visit, because it
        // never has a panel object.
        if (currentPanelIndex < lsPanels.Count)
        {
            pageObject = lsPanels[currentPanelIndex];
            if (panelID == "0")
            {
                CKnowledgeManager.instance.ResetAllKnowledgeTargrts();
                CKEventManager.instance.NotifyKListener(0);
            }
            Singleton<EventMgr>.GetInst().EventTrigger(3080, pageObject == null);
            return pageObject;
        }
        else
        {
            // Entry id "0" has no panel of its own; a null placeholder keeps the cache aligned.
            if (panelID == "0")
            {
                CKnowledgeManager.instance.ResetAllKnowledgeTargrts();
                CKEventManager.instance.NotifyKListener(0);
                lsPanels.Add(null);
                Singleton<EventMgr>.GetInst().EventTrigger(3080, true);
                return null;
            }
            // A type not listed here leaves pageObject null and falls through to the failure
            // branch below.
            switch (panelType)
            {
                case "16":
                    //QA-A
                    pageObject = CreatePanelA(panelID);
                    break;
                case "17":
                    //描述面板-图文
                    pageObject = CreatePanelB(panelID);
                    break;
                case "18":
                    //填空面板
                    pageObject = CreatePanelGap(panelID);
                    break;
                case "19":
                    //漫画面板
                    pageObject = CreatePanelCartoon(panelID);
                    break;
                case "20":
                    //解读面板
                    pageObject = CreatePanelDesc(panelID);
                    break;
                case "10000":
                    pageObject = CreateSubjectPanel(panelID);
                    break;
            }
            if (pageObject == null)
            {
                // Null is cached too, so a failed entry is not rebuilt when revisited.
                lsPanels.Add(null);
                DebugHelper.LogError($"没有构建出面板对象：id={panelID},type={panelType},remark={listData["remark"]}");
                Singleton<EventMgr>.GetInst().EventTrigger(3080, true);
                return null;
            }
            else
            {
                Singleton<EventMgr>.GetInst().EventTrigger(3080, false);
                lsPanels.Add(pageObject);
            }
            return pageObject;
        }
    }

    /// <summary>
    /// Gathers every row of the "panell_ist_a" section whose id matches and takes the prefab path
    /// from the first matching row with a non-empty path. Example: rows for id "5" with paths ""
    /// and "UI/QA" give path "UI/QA", both rows go to SetPanelInfo, and the instance is named
    /// "QA_5". Returns null, with a log, when the section is missing, nothing matches, no path is
    /// found or the prefab cannot be loaded.
    /// </summary>
    private GameObject CreatePanelA(string panelID)
    {
        GameObject pageObject = null;
        JsonData jsonDatas = null;
        if (panelsInfo.TryGetValue("panell_ist_a", out jsonDatas))
        {
            List<JsonData> lsData = new List<JsonData>();
            string path = string.Empty;
            for (int i = 0; i < jsonDatas.Count; i++)
            {
                if ((string)jsonDatas[i]["id"] == panelID)
                {
                    if (string.IsNullOrEmpty(path))
                        path = (string)jsonDatas[i]["path"];
                    lsData.Add(jsonDatas[i]);
                }
            }
            if (lsData.Count > 0 && !string.IsNullOrEmpty(path))
            {
                pageObject = Resources.Load(path) as GameObject;
                if (pageObject == null)
                {
                    DebugHelper.LogError($"根据路径无法构建面板：id={panelID},path={path}");
                    return null;
                }
                // The clone, not the loaded prefab, is configured and returned.
                pageObject = Instantiate(pageObject, m_UIParent.transform);
                pageObject.SetActive(true);
                pageObject.name = Path.GetFileNameWithoutExtension(path) + "_" + panelID;
                pageObject.GetComponent<CKnowledgeQAPanelA>().SetPanelInfo(lsData);
            }
            else
            {
                DebugHelper.LogError($"数据异常：list.Count={lsData.Count},path={path}");
            }
        }
        else
        {
            DebugHelper.LogError("没有提供panell_ist_a节点数据");
        }
        return pageObject;
    }

    /// <summary>
    /// Same matching as CreatePanelA, over "panel_list_b", but with a fixed prefab, so rows need no
    /// path; all matching rows are passed as a list.
    /// </summary>
    private GameObject CreatePanelB(string panelID)
    {
        GameObject pageObject = null;
        JsonData jsonDatas;
        if (panelsInfo.TryGetValue("panel_list_b", out jsonDatas))
        {
            List<JsonData> lsData = new List<JsonData>();
            for (int i = 0; i < jsonDatas.Count; i++)
            {
                if ((string)jsonDatas[i]["id"] == panelID)
                {
                    lsData.Add(jsonDatas[i]);
                }
            }
            if (lsData.Count > 0)
            {
                pageObject = Resources.Load("K/Experiment/DescribePanel") as GameObject;
                pageObject = Instantiate(pageObject, m_UIParent.transform);
                pageObject.SetActive(true);
                pageObject.name = "DescribePanel_" + panelID;
                pageObject.GetComponent<CKnowledgeQAPanelB>().SetPanelInfo(lsData);
            }
            else
            {
                DebugHelper.LogError("数据异常：list.Count=" + lsData.Count);
            }
        }
        else
        {
            DebugHelper.LogError("没有提供panel_list_b节点数据");
        }
        return pageObject;
    }

    /// <summary>
    /// Unlike the list-based builders, this takes only the first row with a matching id and passes
    /// that single object.
    /// </summary>
    private GameObject CreatePanelGap(string panelID)
    {
        GameObject pageObject = null;
        JsonData jsonDatas;
        if (panelsInfo.TryGetValue("panel_list_gap", out jsonDatas))
        {
            JsonData jsonData1 = null;
            for (int i = 0; i < jsonDatas.Count; i++)
            {
                if ((string)jsonDatas[i]["id"] == panelID)
                {
                    jsonData1 = jsonDatas[i];
                    break;
                }
            }
            if (jsonData1 != null)
            {
                pageObject = Resources.Load("K/Experiment/FillAnPanel") as GameObject;
                pageObject = Instantiate(pageObject, m_UIParent.transform);
                pageObject.SetActive(true);
                pageObject.name = "FillAnPanel_" + panelID;
                pageObject.GetComponent<CKnowledgeQAPanelGap>().SetPanelInfo(jsonData1);
            }
            else
            {
                DebugHelper.LogError("数据异常：jsonData1=null");
            }
        }
        else
        {
            DebugHelper.LogError("没有提供panel_list_gap节点数据");
        }
        return pageObject;
    }

    /// <summary>
    /// Same first-match lookup as CreatePanelGap, over "panel_list_cartoon", with its own fixed
    /// prefab.
    /// </summary>
    private GameObject CreatePanelCartoon(string panelID)
    {
        GameObject pageObject = null;
        JsonData jsonDatas;
        if (panelsInfo.TryGetValue("panel_list_cartoon", out jsonDatas))
        {
            JsonData jsonData1 = null;
            for (int i = 0; i < jsonDatas.Count; i++)
            {
                if ((string)jsonDatas[i]["id"] == panelID)
                {
                    jsonData1 = jsonDatas[i];
                    break;
                }
            }
            if (jsonData1 != null)
            {
                pageObject = Resources.Load("K/Experiment/CarToon") as GameObject;
                pageObject = Instantiate(pageObject, m_UIParent.transform);
                pageObject.SetActive(true);
                pageObject.name = "CarToon_" + panelID;
                pageObject.GetComponent<CKnowledgeQAPanelCartoon>().SetPanelInfo(jsonData1);
            }
            else
            {
                DebugHelper.LogError("数据异常：jsonData1=null");
            }
        }
        else
        {
            DebugHelper.LogError("没有提供panel_list_cartoon节点数据");
        }
        return pageObject;
    }

    /// <summary>
    /// First-match lookup over "panel_list_explain"; the prefab path comes from the row itself, and
    /// a row without "path" gets the same log as an unloadable prefab.
    /// </summary>
    private GameObject CreatePanelDesc(string panelID)
    {
        GameObject pageObject = null;
        JsonData jsonDatas;
        if (panelsInfo.TryGetValue("panel_list_explain", out jsonDatas))
        {
            JsonData jsonData1 = null;
            for (int i = 0; i < jsonDatas.Count; i++)
            {
                if ((string)jsonDatas[i]["id"] == panelID)
                {
                    jsonData1 = jsonDatas[i];
                    break;
                }
            }
            if (jsonData1 != null)
            {
                string path = jsonData1.Contains("path") ? (string)jsonData1["path"] : string.Empty;
                pageObject = string.IsNullOrEmpty(path) ? null : Resources.Load(path) as GameObject;
                if (pageObject == null)
                {
                    DebugHelper.LogError($"根据路径无法构建面板：id={panelID},path={path}");
                    return null;
                }
                pageObject = Instantiate(pageObject, m_UIParent.transform);
                pageObject.SetActive(true);
                pageObject.name = Path.GetFileNameWithoutExtension(path) + "_" + panelID;
                pageObject.GetComponent<CKnowledgeQAPanelDescBase>().SetPanelInfo(jsonData1);
            }
            else
            {
                DebugHelper.LogError("数据异常：jsonData1=null");
            }
        }
        else
        {
            DebugHelper.LogError("没有提供panel_list_explain节点数据");
        }
        return pageObject;
    }

    /// <summary>
    /// Builds a question panel from the data stored under the subject id itself. The prefab path
    /// comes from the first element of "selectsubjectlist", "gapfillinglist" or "classifysubject",
    /// checked in that order, and otherwise from the first "data" element with a non-empty path.
    /// The whole stored object, not one row, is passed to the panel.
    /// </summary>
    private GameObject CreateSubjectPanel(string subjectId)
    {
        if (!panelsInfo.TryGetValue(subjectId, out JsonData subjectList))
        {
            DebugHelper.LogError("CreateSubjectPanel::数据中不包含--》" + subjectId);
            return null;
        }
        string path = string.Empty;

        if (subjectList.Contains("selectsubjectlist"))
        {
            path = (string)subjectList["selectsubjectlist"][0]["path"];
        }
        else if (subjectList.Contains("gapfillinglist"))
        {
            path = (string)subjectList["gapfillinglist"][0]["path"];
        }
        else if (subjectList.Contains("classifysubject"))
        {
            path = (string)subjectList["classifysubject"][0]["path"];
        }
        else
        {
            // Rows lacking "path" are skipped and an empty path keeps the scan going, so the first
            // non-empty one wins.
            for (int i = 0; i < subjectList["data"].Count; i++)
            {
                JsonData temp = subjectList["data"][i];
                if (temp.Contains("path"))
                {
                    path = (string)temp["path"];
                    if (!string.IsNullOrEmpty(path))
                        break;
                }
            }
        }
        if (string.IsNullOrEmpty(path))
        {
            DebugHelper.LogError("打开答题面板失败，面板路径获取失败：subjectId=" + subjectId);
            return null;
        }
        GameObject pageObject = Resources.Load(path) as GameObject;
        if (pageObject == null)
        {
            DebugHelper.LogError("打开答题面板失败，根据路无法构建面板：subjectId=" + subjectId + ",path=" + path);
            return null;
        }
        pageObject = Instantiate(pageObject, m_UIParent.transform);
        pageObject.SetActive(true);
        pageObject.name = Path.GetFileNameWithoutExtension(path) + "_" + subjectId;
        // Looked up as the base type, so any prefab whose panel derives from CKnowledgeQAPanelBase
        // works here.
        pageObject.GetComponent<CKnowledgeQAPanelBase>().SetPanelInfo(subjectList);
        DebugHelper.Log("构建题目面板：" + subjectId + "," + path);
        return pageObject;
    }

    /// <summary>
    /// Does nothing on the first panel. Leaving the last panel raises 3057 with the ordinary label
    /// again, and arriving at index 0 raises 3050 with false.
    /// </summary>
    private void PrevBtnOnClick()
    {
        if (currentPanelIndex == 0)
            return;
        if (this.currentPanel != null)
        {
            currentPanel.SetActive(false);
        }
        // Checked before the decrement because it concerns the panel being left.
        if (currentPanelIndex == panelsList.Count - 1)
        {
            Singleton<EventMgr>.GetInst().EventTrigger(3057, "下一步");
        }
        this.currentPanelIndex--;
        if (currentPanelIndex == 0)
        {
            Singleton<EventMgr>.GetInst().EventTrigger(3050, false);
        }
        currentPanel = CreatePanel();
        if (currentPanel != null)
            currentPanel.SetActive(true);
    }

    /// <summary>
    /// On the last panel this wraps to the first instead of advancing. Otherwise it hides the
    /// current panel and steps forward. It sends the alternate 3057 label when the new index is the
    /// last, and raises 3050 with true after every forward step.
    /// </summary>
    private void NextBtnOnClick()
    {
        if (this.currentPanelIndex == panelsList.Count - 1)
        {
            GotoFirstPanel();
            return;
        }
        if (this.currentPanel != null)
        {
            currentPanel.SetActive(false);
        }
        this.currentPanelIndex++;
        if (currentPanelIndex == panelsList.Count - 1)
        {
            Singleton<EventMgr>.GetInst().EventTrigger(3057, "<size=20>重新\n开始</size>");
        }
        currentPanel = CreatePanel();
        if (currentPanel != null)
            currentPanel.SetActive(true);
        Singleton<EventMgr>.GetInst().EventTrigger(3050, true);
    }

    /// <summary>
    /// Reuses cached slot 0, so an id "0" reset runs again, and restores the first-panel labels.
    /// </summary>
    private void GotoFirstPanel()
    {
        if (currentPanel != null)
        {
            currentPanel.SetActive(false);
        }
        currentPanelIndex = 0;
        currentPanel = CreatePanel();
        if (currentPanel != null)
            currentPanel.SetActive(true);
        Singleton<EventMgr>.GetInst().EventTrigger(3050, false);
        Singleton<EventMgr>.GetInst().EventTrigger(3057, "下一步");
    }

    //设置所有知识点信息
    public void SetQAPanelList(JsonData json, JsonData subjectListJson = null)
    {
        // Only type "10000" entries register data here; every other type needs its section data
        // added through SetQAPanelInfo. When subjectListJson is given, each such entry stores that
        // same object under its own id. Otherwise each is requested through PostMgr and stored
        // only if the response has code 0 and a non-empty "data"; until then CreateSubjectPanel
        // finds no entry and returns null.
        panelsList = json;
        if (panelsList != null && panelsList.Count > 0)
        {
            for (int i = 0; i < panelsList.Count; i++)
            {
                JsonData temp = panelsList[i];
                string panelID = (string)temp["id"];
                if ((string)temp["type"] == "10000")
                {
                    if (subjectListJson != null)
                    {
                        SetQAPanelInfo(panelID, subjectListJson);
                    }
                    else
                    {
                        Singleton<PostMgr>.GetInst().GetSubjects(panelID, (JsonData jd) =>
                        {
                            if (jd != null && (int)jd["code"] == 0 && jd["data"].Count > 0)
                                SetQAPanelInfo(panelID, jd);
                        });
                    }
                }
            }
        }
    }

    //保存单个知识点信息
    public void SetQAPanelInfo(string panelType, JsonData json)
    {
        if (panelsInfo == null)
        {
            panelsInfo = new Dictionary<string, JsonData>();
        }
        DebugHelper.Log("SetQAPanelInfo-->" + panelType);
        // Dictionary.Add throws ArgumentException for a key already present, so each id or section
        // can be stored only once until OnExitKnoledge clears the map.
        panelsInfo.Add(panelType, json);
    }

    //进入知识点
    public void OnEnterKnoledge()
    {
        // The label is reset first so it is correct even when the list is empty.
        Singleton<EventMgr>.GetInst().EventTrigger(3057, "下一步");
        // Empty or missing list: no panel is built, and 3080, 3050 and 3051 signal that state.
        if (this.panelsList == null || this.panelsList.Count == 0)
        {
            Singleton<EventMgr>.GetInst().EventTrigger(3080, true);
            Singleton<EventMgr>.GetInst().EventTrigger(3050, false);
            Singleton<EventMgr>.GetInst().EventTrigger(3051, false);
            return;
        }
        // A fresh cache is needed by CreatePanel's index alignment, which counts slots from an
        // empty list.
        lsPanels = new List<GameObject>();
        currentPanelIndex = 0;
        // The builders return instances already active, so no SetActive call is needed here.
        currentPanel = CreatePanel();
        Singleton<EventMgr>.GetInst().EventTrigger(3050, false);
        Singleton<EventMgr>.GetInst().EventTrigger(3051, true);
        DebugHelper.Log("OnEnterKnoledge--->sssssssss");
        // Moving the container to the end of its siblings makes UGUI draw it over them.
        m_UIParent.transform.SetAsLastSibling();
    }

    //离开知识点
    public void OnExitKnoledge()
    {
        // Clears everything that setup and navigation created, so a later SetQAPanelList can add
        // the same keys again without Add throwing.
        panelsList = null;
        if (panelsInfo != null)
        {
            panelsInfo.Clear();
            panelsInfo = null;
        }

        if (lsPanels != null && lsPanels.Count > 0)
        {
            for (int i = 0; i < lsPanels.Count; i++)
            {
                GameObject gobj = lsPanels[i];
                if (gobj != null)
                {
                    // Null slots from failed or id "0" entries are skipped.
                    GameObject.Destroy(gobj);
                }
            }
            lsPanels.Clear();
            lsPanels = null;
        }
        // currentPanelIndex is left as is; OnEnterKnoledge resets it.
        currentPanel = null;
    }
}
