/*
 * Loads asset bundles by URL for many callers, keeping at most one loaded AssetBundle per URL in
 * memory and one downloaded file per URL on disk. A request is answered at once from dictLoaded.
 * Otherwise it joins the waiting list in dictLoading, and only the first request for a URL starts
 * the DownloadAB coroutine. DownloadAB reuses the local file when its recorded version matches;
 * otherwise it downloads, saves and records the bytes through SetLocalAbInfo and m_XMLInfoManager.
 * ABOnLoaded then caches the bundle and answers each waiting requester.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.Networking;
using System.IO;

public class CABManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first CABManager to wake; a later instance leaves it pointing at the first.
    /// </summary>
    public static CABManager instance;

    /// <summary>
    /// Taken from CXMLInfoManager.instance in Start; DownloadAB uses it to persist each newly saved
    /// bundle record.
    /// </summary>
    CXMLInfoManager m_XMLInfoManager;

    /// <summary>
    /// 已下载好的AB,url->AssetBundle
    /// </summary>
    Dictionary<string, AssetBundle> dictLoaded;
    /// <summary>
    /// 正在下载的AB对应下载数组Requester
    /// </summary>
    Dictionary<string, List<ABRequester>> dictLoading;
    /// <summary>
    /// 本地下载好的AB对应[AB信息]
    /// </summary>
    Dictionary<string, CABInfo> dictLocalABInfo;
    void Awake()
    {
        if (instance == null)
            instance = this;
        dictLoaded = new Dictionary<string, AssetBundle>();
        dictLoading = new Dictionary<string, List<ABRequester>>();
        dictLocalABInfo = new Dictionary<string, CABInfo>();
    }
    void Start()
    {
        m_XMLInfoManager = CXMLInfoManager.instance;
        m_XMLInfoManager.LoadABXML();
    }
    /// <summary>
    /// 从xml中解析出了本地AB记录
    /// </summary>
    /// <param name="info"></param>
    public void SetLocalAbInfo(CABInfo info)
    {
        // A record without a URL cannot be keyed and is dropped.
        if (string.IsNullOrEmpty(info.m_ABURL))
        {
            return;
        }
        CABInfo cache = null;
        // The dictionary keeps the first object stored for a URL. A different object with the same
        // URL is passed to Copy along with the cached one and is not stored. When DownloadAB
        // passes back the object it got from GetLocalAbInfo, the references match and nothing is
        // copied.
        if (dictLocalABInfo.TryGetValue(info.m_ABURL, out cache))
        {
            if (info != cache)
                info.Copy(cache);
            return;
        }
        dictLocalABInfo.Add(info.m_ABURL, info);
    }

    public CABInfo GetLocalAbInfo(string abUrl)
    {
        CABInfo cache = null;
        dictLocalABInfo.TryGetValue(abUrl, out cache);
        return cache;
    }

    /// <summary>
    /// 清除过期(超过6天)的本地AB文件
    /// </summary>
    public void ClearTimeoutLocalAb()
    {
        if (dictLocalABInfo.Count > 0)
        {
            List<CABInfo> deleteList = new List<CABInfo>();
            DateTime now = DateTime.Now;
            const int MaxDays = 6;
            // TimeSpan.Days counts whole days only, so a bundle last used 6 days and 23 hours ago
            // gives 6 and is kept; deletion starts at 7 full days.
            foreach (var info in dictLocalABInfo.Values)
            {
                if ((now - info.m_LastUseTime).Days > MaxDays)
                {
                    deleteList.Add(info);
                }
            }
            if (deleteList.Count > 0)
            {
                foreach (var item in deleteList)
                {
                    if (!string.IsNullOrEmpty(item.m_ABPath) && File.Exists(item.m_ABPath))
                    {
                        File.Delete(item.m_ABPath);
                        DebugHelper.Log("删除本地过期文件：" + item.m_ABPath + "," + item.m_ABURL + "," + item.m_LastUseTime.ToString("s"));
                    }
                }
            }
        }
    }

    /// <summary>
    /// 准点AB加载，加载下来的AB是与url关联的
    /// </summary>
    public void LoadAssetBundle(string url, string version, Action<string, AssetBundle> complete, Action<string, float, float> progress)
    {
        // A null or empty URL still gets its completion callback, with a null bundle.
        if (string.IsNullOrEmpty(url))
        {
            DebugHelper.LogError("LoadAssetBundle Error-->url=null");
            complete(url, null);//为了支持老接口，这里还得处理传入的空值
            return;
        }

        // Exceptions while queuing are only logged. These include exceptions thrown by a callback
        // that runs synchronously for an already loaded bundle.
        try
        {
            ABRequester info = new ABRequester() { url = url, version = version, completeCallback = complete, progressCallback = progress };
            AssetBundle(info);
        }
        catch (System.Exception e)
        {
            DebugHelper.LogError("GetAssetBundle:" + e.Message);
        }
    }

    #region 释放AB
    /// <summary>
    /// 释放不需要的AB对象
    /// </summary>
    /// <param name="url"></param>
    /// <param name="unloadAllLoadedObjects"></param>
    public void UnloadAssetBundle(string url, bool unloadAllLoadedObjects = false)
    {
        // Unload(false) keeps objects already taken from the bundle alive; true destroys them too.
        // Removing the entry sends the next request for this URL through DownloadAB again.
        AssetBundle assetbundle = null;
        if (dictLoaded.TryGetValue(url, out assetbundle))
        {
            if (assetbundle != null)
            {
                assetbundle.Unload(unloadAllLoadedObjects);
            }
            dictLoaded.Remove(url);
        }
    }

    public void UnloadAllAssetBundles()
    {
        foreach (var item in dictLoaded.Values)
        {
            item.Unload(false);
        }
        dictLoaded.Clear();
    }
    #endregion

    /// <summary>
    /// Unlike UnloadAssetBundle, this destroys assets loaded from the bundle and also drops the
    /// local record and its file, so the next request downloads from the network.
    /// </summary>
    public void DeleteAssetBundle(string url)
    {
        if (dictLoaded.ContainsKey(url))
        {
            AssetBundle cache = dictLoaded[url];
            if (cache != null)
            {
                cache.Unload(true);
            }
            dictLoaded.Remove(url);
        }

        var info = GetLocalAbInfo(url);
        if (info != null)
        {
            dictLocalABInfo.Remove(url);
            if (File.Exists(info.m_ABPath))
                File.Delete(info.m_ABPath);
        }


    }
    /// <summary>
    /// ab下载完成
    /// </summary>
    /// <param name="ab"></param>
    /// <param name="url"></param>
    void ABOnLoaded(AssetBundle ab, string url)
    {
        // Only non-null bundles are cached, so a failed or non-.unity3d load goes through
        // DownloadAB again on the next request.
        if (ab != null)
            dictLoaded.Add(url, ab);
        List<ABRequester> list = null;
        if (dictLoading.TryGetValue(url, out list))
        {
            // The waiting list is removed before callbacks run. A callback that asks for the same
            // URL is then served from dictLoaded or starts a fresh download, rather than joining a
            // list that is being emptied.
            dictLoading.Remove(url);
            if (list != null && list.Count > 0)
            {
                // Requesters are answered from last added to first. Each one is disposed after its
                // callback, so it no longer holds the caller's delegates.
                for (int i = list.Count - 1; i > -1; i--)
                {
                    if (list[i].isLoading)
                    {
                        list[i].OnComplete(ab);
                        list[i].Dispose();
                    }
                }
                list.Clear();
            }
        }
    }
    /// <summary>
    /// ab下载进度
    /// </summary>
    /// <param name="url"></param>
    /// <param name="progressValue"></param>
    /// <param name="totalBytes"></param>
    private void ABOnloadProgress(string url, float progressValue, float totalBytes)
    {
        List<ABRequester> list = null;
        if (dictLoading.TryGetValue(url, out list))
        {
            if (list != null && list.Count > 0)
            {
                for (int i = list.Count - 1; i > -1; i--)
                {
                    if (list[i].isLoading)
                    {
                        list[i].OnProgress(progressValue, totalBytes);
                    }
                }
            }
        }
    }

    /// <summary>
    /// One caller's request: the URL and version it asked for and its two callbacks.
    /// </summary>
    class ABRequester
    {
        public string url;
        public string version;
        public Action<string, AssetBundle> completeCallback;
        public Action<string, float, float> progressCallback;
        public bool isLoading = true;//下载中
        public void OnComplete(AssetBundle ab)
        {
            if (completeCallback != null)
            {
                completeCallback(url, ab);
            }
        }
        public void OnProgress(float loadedBytes, float totalBytes)
        {
            if (progressCallback != null)
            {
                progressCallback(url, loadedBytes, totalBytes);
            }
        }
        public void Dispose()
        {
            completeCallback = null;
            progressCallback = null;
        }
    }


    /// <summary>
    /// A bundle already in memory is returned synchronously, after a single (0, 0) progress call.
    /// Otherwise the first requester for a URL creates the waiting list and starts DownloadAB with
    /// its own version. Later requesters only join the list, so their version is not consulted.
    /// </summary>
    void AssetBundle(ABRequester requester)
    {

        if (dictLoaded.ContainsKey(requester.url))
        {
            var ab = dictLoaded[requester.url];
            requester.OnProgress(0.0f, 0.0f);
            requester.OnComplete(ab);
            requester.Dispose();
        }
        else
        {
            List<ABRequester> request = null;
            if (!dictLoading.TryGetValue(requester.url, out request))
            {
                request = new List<ABRequester>();
                request.Add(requester);
                dictLoading.Add(requester.url, request);
                StartCoroutine(DownloadAB(requester));
            }
            else
            {
                // The check is by reference, and LoadAssetBundle builds a new requester on each
                // call, so repeated calls for one URL each keep their own callback.
                if (!request.Contains(requester))
                    request.Add(requester);
            }

        }
    }

    IEnumerator DownloadAB(ABRequester requester)
    {
        /*本地AB处理
         * a 先读取xml的信息m_AbInfoList，其中有没有当前要下载的AB[1] 
         *   而后判断[1]的AB路径是否存在
         *   或者
         * b 直接判断，当前下载的AB所在的本地路径是否存在
         * 
         * 如果上面有一种情况成立则继续
         */
        var info = GetLocalAbInfo(requester.url);
        // A recorded file is reused only when its version string equals the requested one; a
        // mismatched file is deleted and downloaded again.
        if (info != null && File.Exists(info.m_ABPath))
        {
            //本地已经有了此bundle,读取出来使用
            if (requester.version.Equals(info.m_ABVersion))
            {
                var extension = Path.GetExtension(requester.url);
                DebugHelper.Log("AssetBundle从本地加载-->" + requester.url + "," + info.m_ABPath);
                // Only .unity3d files are opened as bundles. Any other extension completes with a
                // null bundle, and the file stays at the path in its record.
                if (extension == ".unity3d")
                {
                    AssetBundle bundle = UnityEngine.AssetBundle.LoadFromFile(info.m_ABPath);
                    // A file that will not load as a bundle is deleted, and execution falls
                    // through to the network download below.
                    if (bundle == null)
                    {
                        File.Delete(info.m_ABPath);
                    }
                    else
                    {
                        ABOnLoaded(bundle, requester.url);
                        yield break;
                    }
                }
                else
                {
                    ABOnLoaded(null, requester.url);
                        yield break;
                }
            }
            else
            {
                File.Delete(info.m_ABPath);
            }
        }

        DebugHelper.Log("开始准备加载：" + requester.url);

        // The total size is estimated from the fraction done: 250,000 bytes received at
        // downloadProgress 0.25 gives 1,000,000. Before any progress it stays 0, which avoids
        // dividing by zero.
        float totalBytes = 0.0f;
        using (UnityWebRequest webRequest = UnityWebRequest.Get(requester.url))
        {
            webRequest.timeout = 60;
            webRequest.SendWebRequest();
            while (!webRequest.isDone)
            {
                float progressValue = webRequest.downloadProgress;
                totalBytes = 0.0f;
                if (progressValue > 0.0f)
                    totalBytes = ((float)webRequest.downloadedBytes) / progressValue;
                ABOnloadProgress(requester.url, progressValue, totalBytes);
                yield return new WaitForEndOfFrame();
            }

            DebugHelper.Log("AssetBundle从网络加载-->" + requester.url);
            //联网下载到的bundle存储到本地
            var datas = webRequest.downloadHandler.data;
            // A transport error, an HTTP status of 400 or more, or a missing body completes each
            // waiting requester with null and writes nothing to disk.
            if (!string.IsNullOrEmpty(webRequest.error) || webRequest.responseCode >= 400 || datas == null)
            {
                DebugHelper.LogError("AssetBundle下载失败-->" + requester.url + "," + webRequest.responseCode + "," + webRequest.error);
                ABOnLoaded(null, requester.url);
                yield break;
            }
            var localABPath = HttpCode.writeableFilePath + "/knowledge/";
            if (!Directory.Exists(localABPath))
            {
                Directory.CreateDirectory(localABPath);
            }
            var abFileExtension = Path.GetExtension(requester.url);
            // Each download gets a fresh 32-hex-digit GUID name with the URL's extension, so
            // downloads of the same URL get distinct file names.
            var filePath = localABPath + Guid.NewGuid().ToString("N") + abFileExtension;
            DebugHelper.Log("AssetBundle保存到本地-->" + requester.url + "," + filePath);
            File.WriteAllBytes(filePath, datas);
            // An existing record is updated in place, keeping the object held in dictLocalABInfo.
            // The last-use time set here is what ClearTimeoutLocalAb compares against.
            if (info == null)
                info = new CABInfo() { m_ABURL = requester.url, m_ABPath = filePath, m_ABVersion = requester.version };
            else
            {
                info.m_ABPath = filePath;
                info.m_ABVersion = requester.version;
            }
            info.m_LastUseTime = DateTime.Now;
            SetLocalAbInfo(info);
            m_XMLInfoManager.UpdateABXMLInfo(info);
            if (abFileExtension == ".unity3d")
            {
                AssetBundle bundle = UnityEngine.AssetBundle.LoadFromMemory(datas);
                // A corrupt bundle has its new file removed, and requesters then receive null.
                if (bundle == null)
                {
                    File.Delete(info.m_ABPath);//这是一个非正常的Ab，损坏的，不正常的都直接删除掉
                }
                ABOnLoaded(bundle, requester.url);
            }
            else
            {
                ABOnLoaded(null, requester.url);
            }

        }
    }
}
