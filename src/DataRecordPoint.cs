/*
 * Page-view tracking wrapper around PostMgr. StartRecord opens a view record and, when asked to,
 * parses the reply so its Id is kept in StartRecordId. EndRecord closes a record by id. Both calls
 * return without sending anything while the user is logged out. In auto-end mode, the record is
 * closed the moment its Id arrives, so the caller never needs to call EndRecord for it.
 */
using LitJson;
using System;
using UnityEngine;

/// <summary>
/// 埋点数据统计工具类
/// </summary>
public class DataRecordPoint : Singleton<DataRecordPoint>
{
    /// <summary>
    /// 开始记录
    /// </summary>
    /// <param name="pageType">页面类型</param>
    /// <param name="name">页面名称</param>
    /// <param name="relevanceId">关联id</param>
    /// <param name="isCallback">是否进行回调</param>
    public void StartRecord(eDataRecordPageType pageType, string name, int relevanceId = -1, bool isCallback = false, bool isAutoEndRecord = false)
    {
        // Logged-out users are not tracked: no request is sent and StartRecordId keeps its
        // previous value.
        if (CUserInfoManager.instance.m_LoginStatus == false)
        {
            return;
        }

        Action<JsonData> callback = null;
        // When isCallback is false the callback stays null, so the reply is ignored and
        // StartRecordId is not updated. isAutoEndRecord only takes effect when isCallback is true.
        if (isCallback)
        {
            if (isAutoEndRecord)
            {
                callback = ResolverStartRecordAutoEndRecord;
            }
            else
            {
                callback = ResolverStartRecord;
            }
        }
        
        Singleton<PostMgr>.GetInst().StartRecord(pageType, name, relevanceId, callback);
    }

    /// <summary>
    /// 解析开始记录回调
    /// </summary>
    /// <param name="json"></param>
    private void ResolverStartRecord(JsonData json)
    {
        // A nonzero code returns early and leaves StartRecordId unchanged. int.Parse throws if the
        // code or Id text is not an integer.
        int code = int.Parse(json.TryParse("code"));
        if (code != 0)
        {
            return;
        }
        int id = int.Parse(json["data"].TryParse("Id"));
        StartRecordId = id;
    }

    /// <summary>
    /// 解析开始记录回调自动结束记录
    /// </summary>
    /// <param name="json"></param>
    private void ResolverStartRecordAutoEndRecord(JsonData json)
    {
        int code = int.Parse(json.TryParse("code"));
        if (code != 0)
        {
            return;
        }
        int id = int.Parse(json["data"].TryParse("Id"));
        StartRecordId = id;
        // Closes the record with the id just received, which logs a start/end pair from a single
        // StartRecord call.
        EndRecord(id);
    }

    /// <summary>
    /// 结束记录
    /// </summary>
    /// <param name="id"></param>
    /// <param name="callback"></param>
    public void EndRecord(int id, Action<JsonData> callback = null)
    {
        if (CUserInfoManager.instance.m_LoginStatus == false)
        {
            return;
        }

        Singleton<PostMgr>.GetInst().EndRecord(id, callback);
    }

    /// <summary>
    /// Stays -1 until a start reply with code 0 arrives, and then holds the most recent id.
    /// </summary>
    public int StartRecordId = -1;
}
