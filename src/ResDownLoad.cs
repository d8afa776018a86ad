/*
 * Downloads remote text and AssetBundles and caches them as files under dir, using XmlFileDB as
 * the index of cached files by URL and version. Callers take a DownLoader from Prepare, which
 * keeps one loader per URL with its query string removed, then call DownLoad and either poll
 * progress or use the success and error callbacks. DownLoad chooses between the cached file, a
 * direct remote load, and a download that is written to disk before being loaded. The choice
 * depends on the version and on whether the cache lookup threw. Awake must run first, because it
 * sets the static instance and dir.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;
using Object = UnityEngine.Object;

public class ResDownLoad : MonoBehaviour
{
    ///资源器缓存路径
    public static string dir;
    /// <summary>
    /// Keyed by GetUrlLink's result, so URLs that differ only after the question mark share one
    /// DownLoader.
    /// </summary>
    private Dictionary<string, DownLoader> loadDic = new Dictionary<string, DownLoader>();
    public static ResDownLoad _instance;
    public static ResDownLoad instance => _instance;
    private void Awake()
    {
        dir = HttpCode.dataPath + "/HotRes";
        _instance = this;
    }

    public DownLoader Prepare<T>(string uri, string version)
    {
        return Prepare(typeof(T), uri, version);
    }
    public DownLoader Prepare<T>(string uri)
    {
        return Prepare(typeof(T), uri, null);
    }
    public DownLoader Prepare(Type t, string uri)
    {
        return Prepare(t, uri, null);
    }
    /// <summary>
    /// Example: Prepare(t, "a.ab?x=1", "3") and a later Prepare(t, "a.ab?x=2", "5") return the same
    /// DownLoader. The second call resets it to version 5 with progress 0, so the next DownLoad
    /// runs again. An equal or lower version, or a null on either side, returns the loader
    /// unchanged. Versions are parsed with Convert.ToInt32, so a non-numeric version throws here.
    /// </summary>
    public DownLoader Prepare(Type t, string uri, string version)
    {
        DownLoader loader;
        string webUrl = GetUrlLink(uri);
        //不要移除,返回新的 DownLoader
        if (loadDic.TryGetValue(webUrl, out loader))
        {
            //两个版本号都存在
            if (version != null && loader.version != null)
            {
                int _version = Convert.ToInt32(version);
                int _localVersion = Convert.ToInt32(loader.version);
                //如果新的版本 > 老的版本 重新创建DownLoader 覆盖老的 DownLoader
                if (_version > _localVersion)
                {
                    // The existing loader is reset in place rather than replaced, so code already
                    // holding it sees the new URL, version and cleared result.
                    loader.type = t;
                    loader.webUrl = webUrl;
                    loader.fullUrl = uri;
                    loader.version = version;
                    loader.obj = null;
                    loader.progress = 0;
                    loader.isDownloading = false;
                }
            }
            return loader;
        }
        else
        {
            loader = new DownLoader();
            loader.type = t;
            loader.webUrl = webUrl;
            loader.fullUrl = uri;
            loader.version = version;
            loader.obj = null;
            loader.progress = 0;
            loader.isDownloading = false;
            loadDic.Add(webUrl, loader);
        }
        return loader;
    }
    /// <summary>
    /// Maps a type name to the matching typed Prepare with no version; any other name returns null.
    /// </summary>
    public DownLoader PrepareStrType(string type, string url)
    {
        if (type.Equals("string") || type.Equals("sting"))
        {
            return Prepare<string>(url);
        }
        if (type.Equals("AssetBundle"))
        {
            return Prepare<AssetBundle>(url);
        }
        return null;
    }
    /// <summary>
    /// Unlike Prepare, the key is used exactly as given, so a URL still carrying its query string
    /// finds nothing; the type argument is not used.
    /// </summary>
    public DownLoader GetLoader<T>(string uri)
    {
        DownLoader loader;
        if (loadDic.TryGetValue(uri, out loader))
        {
            return loader;
        }
        return null;
    }
    public DownLoader GetLoader(string uri)
    {
        DownLoader loader;
        if (loadDic.TryGetValue(uri, out loader))
        {
            return loader;
        }
        return null;
    }
    /// <summary>
    /// 废弃垃圾清理
    /// </summary>
    public void WasteFileClean()
    {
        // Runs on a thread-pool thread and deletes every file in dir whose name is not an IdName
        // recorded in XmlFileDB. Any exception, such as a missing directory, ends the whole pass
        // with one log line.
        Task.Run(() =>
        {
            try
            {
                DirectoryInfo dirInfo = new DirectoryInfo(dir);
                FileInfo[] allFile = dirInfo.GetFiles();
                foreach (var file in allFile)
                {
                    if (!XmlFileDB.instance.HasFileName(file.Name))
                    {
                        file.Delete();
                    }
                }
            }
            catch
            {
                Debug.Log("ResDownLoad: 清理失败");
            }
        });
    }
    /// <summary>
    /// Example: "res/a.ab?v=2" gives "res/a.ab". A string with no question mark, or one that starts
    /// with it (index 0), is returned unchanged.
    /// </summary>
    public static string GetUrlLink(string fullUrl)
    {
        int index = fullUrl.IndexOf("?");
        if (index > 0)
        {
            return fullUrl.Substring(0, index);
        }
        return fullUrl;
    }
    public class DownLoader
    {
        public bool isDownloading;
        public string version;
        private float _progress;
        /// <summary>
        /// Reading exactly 1 while obj is null, or while obj's ToString text is "null", yields 0,
        /// so pollers never treat a finished load without a result as complete.
        /// </summary>
        public float progress
        {
            set
            {
                _progress = value;
            }
            get
            {
                if (_progress == 1)
                {
                    //当已经下载成功后 但是值确是null 就会返回0 使 progress ！= 1
                    if (obj == null || obj.ToString().Equals("null"))
                    {
                        return 0;
                    }
                }
                return _progress;
            }
        }
        public Type type;
        /// <summary>
        /// 就是要返回的数据(byte[],string,AssetBundle)
        /// </summary>
        public object obj;
        public string webUrl;
        public string fullUrl;
        public string path;
        /// <summary>
        /// Set by DownLoad when the cached file's recorded version is at least the requested one;
        /// path then names that file.
        /// </summary>
        public bool useLoacl = false;
        public Action success;
        public Action error;
        /// <summary>
        /// 远程下载
        /// </summary>
        /// <returns></returns>
        public async virtual Task DownLoad()
        {
            // Skips repeat calls while a download runs or once a result is held; progress reads 1
            // only when obj is set.
            if (isDownloading || progress == 1)
            {
                return;
            }
            /**
            * 第一步 查询 xml文件 中是否存在
            * 第二步 xml  本地下载的文件是否存在
            * 第三步 依据判断是否使用本地文件还是网施文件路径
            * */
            bool hasPermission = true;
            // This block only inspects the cache. Any exception in it, including the deliberate
            // one for a null version, sets hasPermission to false. That makes the AssetBundle
            // branch load fullUrl directly, and it makes the string branch skip writing to disk.
            try
            {
                if (!Directory.Exists(ResDownLoad.dir))
                {
                    Directory.CreateDirectory(ResDownLoad.dir);
                }
                if (version == null)
                {
                    //版本不存在需要每次都要进行下载
                    throw new Exception("");
                }
                // Cache records are keyed by webUrl, the URL without its query string.
                var itemInfo = XmlFileDB.instance.FindRes(webUrl);
                if (itemInfo != null)
                {
                    //xml存储的本地资源不存在
                    if (!File.Exists(itemInfo.path))
                    {
                        XmlFileDB.instance.RemoveItem(itemInfo.url);
                        Debug.Log("DownLoader: xml 存储的文件已经不存在");
                    }
                    else
                    {
                        // Example: a cached version of 4 and a requested version of 3 or 4 reuse
                        // the file. A requested version of 5 deletes the file and its record, so
                        // the resource is downloaded again.
                        int xmlVersion = Convert.ToInt32(itemInfo.version);
                        int vertVersion = Convert.ToInt32(version);
                        //相等说明服务器与本地相同
                        if (xmlVersion >= vertVersion)
                        {
                            path = itemInfo.path;
                            useLoacl = true;
                        }
                        else
                        {
                            //版本不一致
                            File.Delete(itemInfo.path);
                            XmlFileDB.instance.RemoveItem(itemInfo.url);
                            useLoacl = false;
                        }
                    }
                }
            }
            catch
            {
                //没有读写权限没有版本号都会掉入到这里
                hasPermission = false;
            }

            // Filled by the final HTTP callback and then handed to WriteFile.
            byte[] data = null;
            //下载AssetsBundle
            if (type == typeof(AssetBundle))
            {
                try
                {
                    isDownloading = true;

                    string url;
                    // Three routes: load the cached file, load straight from the remote URL, or
                    // download the bytes, save them, and load the saved file.
                    if (useLoacl)
                    {
                        url = $"file://{path}";
                        await DownLoad_AssetBundle(url, (ps, obj) =>
                        {
                            if (ps == 1f)
                            {
                                this.obj = obj;
                            }
                            progress = ps;
                        });
                    }
                    else if (!hasPermission)
                    {
                        {
                            url = fullUrl;
                            // Without a usable cache lookup, the bundle is loaded directly from
                            // the remote URL and nothing is saved locally.
                            await DownLoad_AssetBundle(url, (ps, obj) =>
                            {
                                if (ps == 1f)
                                {
                                    this.obj = obj;
                                }
                                progress = ps;
                            });
                        }
                    }
                    else
                    {
                        {
                            url = fullUrl;
                            //请求下载
                            await DownLoad_HttpFile(url, (ps, httpData) =>
                            {
                                if (ps == 1f)
                                {
                                    data = httpData;
                                }
                                //写入本地文件进度权重
                                progress = ps * 0.98f;
                            });
                            //写入本地文件
                            await WriteFile(data, (ps, loaclpath) =>
                            {
                                if (ps == 1f)
                                {
                                    path = loaclpath;
                                }
                            });
                            //ab包加载
                            url = $"file://{path}";
                            // This callback does not touch progress, so it stays at no more than
                            // 0.98 until the assignment below.
                            await DownLoad_AssetBundle(url, (ps, obj) =>
                            {
                                if (ps == 1f)
                                {
                                    this.obj = obj;
                                }
                            });
                            // The getter still reads 0 if the bundle failed to load and obj stayed
                            // null.
                            progress = 1;
                        }
                    }
                    isDownloading = false;
                    success?.Invoke();
                }
                catch (Exception _e)
                {
                    if (_e.Message != null)
                    {
                        Debug.LogError(_e.Message);
                    }
                    else
                    {
                        Debug.LogError("ab 包下载失败");
                    }
                    // Resetting to 0 lets a later DownLoad call try again, because the guard at
                    // the top skips only while downloading or at progress 1.
                    progress = 0;
                    isDownloading = false;
                    error?.Invoke();
                }
            }
            else if (type == typeof(string))
            {
                try
                {
                    isDownloading = true;
                    string url;
                    // Cached text is read back through UnityWebRequest using a file URL, the same
                    // way as remote text.
                    if (useLoacl)
                    {
                        url = $"file://{path}";
                        await DownLoad_HttpText(url, (ps, text, httpData) =>
                        {
                            if (ps == 1f)
                            {
                                this.obj = text;
                            }
                            progress = ps;
                        });
                    }
                    else
                    {
                        url = fullUrl;
                        await DownLoad_HttpText(url, (ps, text, httpData) =>
                        {
                            if (ps == 1f)
                            {
                                this.obj = text;
                                data = httpData;
                            }
                            //写入本地文件进度权重
                            progress = ps * 0.98f;
                        });
                        //是否有访问权限
                        if (hasPermission)
                        {
                            await WriteFile(data, (ps, loaclpath) =>
                            {
                                if (ps == 1f)
                                {
                                    path = loaclpath;
                                }
                            });
                            url = $"file://{path}";
                        }
                        progress = 1;
                    }
                    isDownloading = false;
                    success?.Invoke();
                }
                catch
                {
                    Debug.LogError("文本下载失败");
                    progress = 0;
                    isDownloading = false;
                    error?.Invoke();
                }
            }

        }
        /// <summary>
        /// Writes the bytes to a new file in dir named by a fresh GUID in N format (32 hex digits).
        /// It records the file in XmlFileDB with the current long date string and reports 1 and the
        /// path. FileMode.CreateNew fails if the name already exists. Any failure, including null
        /// data, becomes one generic exception that DownLoad's catch reports.
        /// </summary>
        async Task WriteFile(byte[] data, Action<float, string> callback)
        {
            try
            {
                var idName = Guid.NewGuid().ToString("N");
                var date = DateTime.Now.ToLongDateString();
                string path = dir + "/" + idName;
                Debug.Log($"DownLoader: 写入本地文件({webUrl})\n" + idName);
                await Task.Run(() =>
                {
                    FileStream fileStream = new FileStream(path, FileMode.CreateNew);
                    fileStream.Write(data, 0, data.Length);
                    fileStream.Dispose();
                });
                //记录到hot.xml
                XmlFileDB.instance.AddItem(webUrl, version, idName, path, date);
                callback(1f, path);
            }
            catch (Exception)
            {
                throw new Exception("ab包本地文件 写入失败");
            }
        }
        /// <summary>
        /// Returns obj only when T is exactly the type given to Prepare; for example,
        /// GetObject&lt;Object&gt;() on an AssetBundle loader returns null.
        /// </summary>
        public virtual T GetObject<T>()
        {
            if (typeof(T) == type)
            {
                if (obj == null)
                {
                    return default(T);
                }
                return (T)obj;
            }
            return default(T);
        }
        /// <summary>
        /// 只会进行一次下载
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        async Task DownLoad_AssetBundle(string url, Action<float, Object> callback)
        {
            Debug.Log($"DownLoader: 下载ab包(version: {version} weburl: {webUrl})\n" + url);
            MonoSingleton<CommonTips>.GetInst().ShowTips($"DownLoader: 下载ab包(version: {version} weburl: {webUrl})\n" + url, true);
            // Progress is polled every 300 ms. Reports made while the request runs subtract
            // 0.00001, so they never equal exactly 1. That leaves the final call, which carries
            // the content, as the only one that the callers' ps == 1f checks accept.
            UnityWebRequest request = UnityWebRequestAssetBundle.GetAssetBundle(url);
            request.SendWebRequest();
            while (!request.isDone)
            {
                await Task.Delay(300);
                callback?.Invoke(request.downloadProgress - 0.00001f, null);
            }
            callback?.Invoke(request.downloadProgress, DownloadHandlerAssetBundle.GetContent(request));
            request.Dispose();
        }
        /// <summary>
        /// A failed request (network or HTTP error) is released and thrown, so DownLoad's catch
        /// reports it instead of keeping the error body.
        /// </summary>
        static void ThrowIfFailed(UnityWebRequest request)
        {
            if (!string.IsNullOrEmpty(request.error))
            {
                string err = request.error;
                request.Dispose();
                throw new Exception(err);
            }
        }
        /// <summary>
        /// Uses the same polling as the bundle loader. The bytes are handed over only after
        /// ThrowIfFailed passes, so a failed request never reaches the write to disk.
        /// </summary>
        async Task DownLoad_HttpFile(string url, Action<float, byte[]> callback)
        {
            Debug.Log($"DownLoader: 下载服务器文件(version: {version} weburl: {webUrl})\n" + url);
            UnityWebRequest request = UnityWebRequest.Get(url);
            request.SendWebRequest();
            while (!request.isDone)
            {
                await Task.Delay(300);
                callback?.Invoke(request.downloadProgress - 0.00001f, null);
            }
            ThrowIfFailed(request);
            callback?.Invoke(request.downloadProgress, request.downloadHandler.data);
            request.Dispose();
        }
        /// <summary>
        /// Passes back both the decoded text and the raw bytes; DownLoad keeps the text and writes
        /// the bytes to the cache.
        /// </summary>
        async Task DownLoad_HttpText(string url, Action<float, string, byte[]> callback)
        {
            Debug.Log($"DownLoader: 下载服务器文本(version {version})" + url);
            UnityWebRequest request = UnityWebRequest.Get(url);
            request.SendWebRequest();
            while (!request.isDone)
            {
                await Task.Delay(300);
                callback?.Invoke(request.downloadProgress - 0.00001f, null, null);
            }
            ThrowIfFailed(request);
            string text = request.downloadHandler.text;
            callback?.Invoke(request.downloadProgress, text, request.downloadHandler.data);
            request.Dispose();
        }
    }

}
