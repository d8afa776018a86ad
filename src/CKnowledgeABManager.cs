using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fetches a knowledge point's asset bundles through CABManager (which keeps the memory and disk
/// cache) and drives the loading screen while the point opens: it counts the units the lesson
/// expects and the units loaded, shows their ratio on LoadingPanel, enters a generic lesson once
/// everything is loaded, and gives the open up when loading stalls.
/// </summary>
public class CKnowledgeABManager
{
    public static CKnowledgeABManager instance = new CKnowledgeABManager();

    /// <summary>
    /// LoadingPanel's progress event, (float progress, bool isEnterKnowledge).
    /// </summary>
    private const int LOADING_PROGRESS = 6001;
    /// <summary>
    /// LoadingPanel's close event.
    /// </summary>
    private const int LOADING_CLOSE = 6000;
    /// <summary>
    /// Seconds without any loading progress after which the open is given up.
    /// </summary>
    private const float LOADING_TIMEOUT = 60f;

    /// <summary>
    /// Lessons of this type are entered here; LoadingPanel enters every other type when its bar
    /// is full.
    /// </summary>
    private const string ENTER_ON_LOADED_TYPE = "0";

    private readonly HashSet<string> m_RequestedUrls = new HashSet<string>();
    private readonly Dictionary<string, float> m_UrlProgress = new Dictionary<string, float>();

    private int m_ABTotalCount;
    private int m_ABLoadedCount;
    private float m_ReportedProgress;
    private bool m_IsLoading;
    private float m_LoadingTime;

    /// <summary>
    /// Hands the bundle at <paramref name="url"/> to <paramref name="callback"/>; the bundle is
    /// null when it could not be loaded. Download progress keeps the loading timeout from firing.
    /// </summary>
    public void GetAssetBundle(string url, string version, Action<AssetBundle> callback)
    {
        if (!string.IsNullOrEmpty(url))
        {
            m_RequestedUrls.Add(url);
        }
        CABManager.instance.LoadAssetBundle(url, version, (abUrl, ab) =>
        {
            if (!string.IsNullOrEmpty(abUrl))
            {
                m_UrlProgress.Remove(abUrl);
            }
            if (callback != null)
            {
                callback(ab);
            }
        }, OnABProgress);
    }

    /// <summary>
    /// CABManager reports every frame while downloading, so only a value that grew counts as
    /// progress.
    /// </summary>
    private void OnABProgress(string url, float progress, float totalBytes)
    {
        float last;
        if (!m_UrlProgress.TryGetValue(url, out last) || progress > last)
        {
            m_UrlProgress[url] = progress;
            ResetLoadingTimeout();
        }
    }

    public void ResetLoadingTimeout()
    {
        m_LoadingTime = 0;
    }

    /// <summary>
    /// Adds <paramref name="count"/> units the lesson will load (each resolver reports its own).
    /// </summary>
    public void SetABTotalCount(int count)
    {
        m_ABTotalCount += count;
    }

    /// <summary>
    /// One expected unit has finished loading.
    /// </summary>
    public void UpdateABOnLoaded()
    {
        m_ABLoadedCount++;
        ResetLoadingTimeout();
    }

    /// <summary>
    /// A knowledge point starts opening: counting and the loading timeout start from zero.
    /// </summary>
    public void OnEnterStart()
    {
        m_ABTotalCount = 0;
        m_ABLoadedCount = 0;
        m_ReportedProgress = 0;
        m_UrlProgress.Clear();
        m_LoadingTime = 0;
        m_IsLoading = true;
        // A lesson that closes the loading screen itself (the hotfix lessons' Lua) has loaded.
        Singleton<EventMgr>.GetInst().RemoveEventListener(LOADING_CLOSE, OnEnterComplete);
        Singleton<EventMgr>.GetInst().AddEventListener(LOADING_CLOSE, OnEnterComplete);
    }

    /// <summary>
    /// The knowledge point has been entered.
    /// </summary>
    public void OnEnterComplete()
    {
        m_IsLoading = false;
    }

    /// <summary>
    /// The knowledge point could not be opened: the loading screen is closed.
    /// </summary>
    public void OnEnterFail()
    {
        m_IsLoading = false;
        Singleton<EventMgr>.GetInst().EventTrigger(LOADING_CLOSE);
    }

    /// <summary>
    /// Called every frame. The ratio is reported a frame after the counts change, so that the
    /// units a lesson announces together are all counted before it can read as complete.
    /// </summary>
    public void OnUpdate(float dt)
    {
        if (!m_IsLoading)
        {
            return;
        }

        if (m_ABTotalCount > 0)
        {
            float progress = Mathf.Min(1f, (float)m_ABLoadedCount / m_ABTotalCount);
            if (progress != m_ReportedProgress)
            {
                m_ReportedProgress = progress;
                Singleton<EventMgr>.GetInst().EventTrigger<float, bool>(LOADING_PROGRESS, progress, true);
            }
            if (progress >= 1f)
            {
                // Nothing is left to download, so nothing can stall any more.
                m_IsLoading = false;
                if (CUserInfoManager.instance.m_nCurrKnowledgeType == ENTER_ON_LOADED_TYPE)
                {
                    Singleton<EventMgr>.GetInst().EventTrigger<int>(EventCode.LOADINGKNOWLEDGEPOINT, 1);
                }
                return;
            }
        }

        m_LoadingTime += dt;
        if (m_LoadingTime > LOADING_TIMEOUT)
        {
            m_IsLoading = false;
            Singleton<EventMgr>.GetInst().EventTrigger(LOADING_CLOSE);
            Singleton<EventMgr>.GetInst().EventTrigger(EventCode.KNOWLEDGE_AB_LOAD_TIMEOUT);
        }
    }

    /// <summary>
    /// Unloads every bundle this manager fetched; with <paramref name="unloadAllLoadedObjects"/>
    /// the objects made from them go as well. The files stay in CABManager's disk cache.
    /// </summary>
    public void UnloadAllAssetBundle(bool unloadAllLoadedObjects)
    {
        foreach (string url in m_RequestedUrls)
        {
            CABManager.instance.UnloadAssetBundle(url, unloadAllLoadedObjects);
        }
        m_RequestedUrls.Clear();
        m_UrlProgress.Clear();
    }
}
