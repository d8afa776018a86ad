/*
 * Opens a question panel from the subject id held in this panel's JSON data. It asks PostMgr for
 * the subject, takes the first non-empty "path" from the response's "data" entries as a Resources
 * prefab path, and falls back to GetDefaultSubjectPanel when none is found. OpenSubjectPanel then
 * instantiates that prefab under a parent and hands it the full response through SetPanelInfo.
 * Every failure along the way logs and stops, and some also show a tip, so no panel is created.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class CKnowledgeQAPanelDesc1 : CKnowledgeQAPanelDescBase
{
    [SerializeField]
    private Button btn;                     // 按钮
    [SerializeField]
    private Transform subjectPanelParent;   // 答题面板父物体

    protected override void InitView()
    {
        base.InitView();
    }

    // 从背包里面打开
    private void __EditorOpen()
    {
        // 根据题目ID查询详情，其中需要预制体路径
        string subjectId = (string)jsonData["subjectId"];
        // An empty or missing subject id stops here, before any request is sent.
        if (string.IsNullOrEmpty(subjectId))
        {
            DebugHelper.LogError("打开答题面板失败：subjectId=" + subjectId);
            MonoSingleton<CommonTips>.GetInst().ShowTips("打开答题面板失败：subjectId=" + subjectId, true);
            return;
        }
        Singleton<PostMgr>.GetInst().GetSubjects(subjectId, (data) =>
        {
            if (data == null)
            {
                DebugHelper.LogError("打开答题面板失败，服务器返回失败：subjectId=" + subjectId);
                MonoSingleton<CommonTips>.GetInst().ShowTips("打开答题面板失败，服务器返回失败：subjectId=" + subjectId, true);
                return;
            }
            // A response counts as usable only when its "code" field is 0. Any other code is
            // handled the same way as a null response.
            if ((int)data["code"] != 0)
            {
                DebugHelper.LogError("打开答题面板失败，服务器返回失败：subjectId=" + subjectId);
                MonoSingleton<CommonTips>.GetInst().ShowTips("打开答题面板失败，服务器返回失败：subjectId=" + subjectId, true);
                return;
            }
            string panelPath = string.Empty;
            // Entries are scanned in order and the first non-empty "path" is kept. An entry whose
            // path is empty does not stop the scan. For example, [{path:""},{path:"UI/QA"}] gives
            // "UI/QA".
            for (int i = 0; i < data["data"].Count; i++)
            {
                JsonData json = data["data"][i];
                if (((IDictionary)json).Contains("path"))
                {
                    panelPath = (string)json["path"];
                    if (!string.IsNullOrEmpty(panelPath))
                    {
                        break;
                    }
                }
            }
            if (string.IsNullOrEmpty(panelPath))
            {
                DebugHelper.Log("从返回的数据中没有查询到预制体路径，使用默认的");
                panelPath = GetDefaultSubjectPanel(subjectId);
            }
            // If neither the response nor the fallback yields a path, nothing is opened.
            if (string.IsNullOrEmpty(panelPath))
            {
                DebugHelper.LogError("打开答题面板失败，面板路径获取失败：subjectId=" + subjectId);
                return;
            }
            // The whole response is passed on, not just the entry that supplied the path.
            OpenSubjectPanel(panelPath, subjectId, data);
        });
    }

    // 打开答题面板
    private void OpenSubjectPanel(string panelPath, string subjectId, JsonData jsonData)
    {
        // When no parent is assigned in the Inspector, the new panel is placed under this object's
        // parent, so it becomes a sibling of this panel.
        if (subjectPanelParent == null)
        {
            subjectPanelParent = this.transform.parent;
        }
        // Resources.Load returns null for a path with no prefab; no panel is opened then.
        GameObject prefab = Resources.Load(panelPath) as GameObject;
        if (prefab == null)
        {
            DebugHelper.LogError("打开答题面板失败，根据路无法构建面板：subjectId=" + subjectId + ",path=" + panelPath);
            return;
        }
        // The variable is reused to hold the clone, so the loaded asset itself is never activated
        // or renamed.
        prefab = Instantiate(prefab, subjectPanelParent.transform);
        prefab.SetActive(true);
        // The name is the file name plus the id. For example, path "UI/Panels/QAFill" with id "12"
        // gives "QAFill_12".
        prefab.name = System.IO.Path.GetFileNameWithoutExtension(panelPath) + "_" + subjectId;
        // Precondition: the prefab root must carry a CKnowledgeQAPanelBase component, because
        // GetComponent is used without a null check.
        prefab.GetComponent<CKnowledgeQAPanelBase>().SetPanelInfo(jsonData);
    }

    // 获取默认的答题面板预制体
    private string GetDefaultSubjectPanel(string subjectId)
    {
        string path = string.Empty;
        return path;
    }
}
