/*
 * Base for the Q&A panels that CKnowledgeQAMgr builds. SetPanelInfo stores either a row list or a
 * single object, and InitView runs once both that call and Start have happened. While a panel is
 * enabled it turns the user's voice setting off, raising event 3009, and on disable it turns the
 * setting back on only if it had been on.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
//知识问答管理类--面板基类
public class CKnowledgeQAPanelBase : MonoBehaviour
{
    protected bool isStarted = false;
    protected List<JsonData> jsonDatas;
    protected JsonData jsonData;
    protected bool isOpenVoice;

    protected virtual void OnDestroy()
    {
        jsonDatas = null;
    }

    // Use this for initialization
    protected virtual void Start()
    {
        isStarted = true;
        // Data from either overload counts; a panel given neither waits for SetPanelInfo.
        if (jsonDatas != null || jsonData != null)
        {
            InitView();
        }
    }

    protected virtual void OnEnable()
    {
        this.transform.SetAsLastSibling();
        // Saved per panel so that OnDisable restores only what this panel changed.
        isOpenVoice = CUserInfoManager.instance.IsOpenVoice;
        DebugHelper.Log("暂停播放的声音:" + isOpenVoice.ToString());
        if (isOpenVoice)
        {
            CUserInfoManager.instance.IsOpenVoice = false;
            Singleton<EventMgr>.GetInst().EventTrigger(3009);
        }
    }

    protected virtual void OnDisable()
    {
        DebugHelper.Log("恢复暂停的声音:" + isOpenVoice.ToString());
        if (isOpenVoice)
        {
            CUserInfoManager.instance.IsOpenVoice = true;
            Singleton<EventMgr>.GetInst().EventTrigger(3009);
        }
    }

    protected virtual void InitView()
    {
        this.transform.SetAsLastSibling();
    }

    public virtual void SetPanelInfo(JsonData json)
    {
        jsonData = json;
        if (isStarted)
        {
            InitView();
        }
    }

    public virtual void SetPanelInfo(List<JsonData> json)
    {
        jsonDatas = json;
        if (isStarted)
        {
            InitView();
        }
    }
}
