/*
 * Keeps local copies of asset bundles and Lua scripts in step with a remote file manifest. Each
 * manifest maps a mod key to its files and each file to an array: element 0 is compared as the
 * file's md5 and element 1 is read as its byte size. A "kpoint" string in the manifest picks where
 * the saved copy is stored. Init compares the incoming manifest with the saved one, deletes
 * removed files, downloads modified and then added files through parallel coroutines, and writes
 * them under each mod's local root. It saves the new manifest last. Static helpers use the same
 * diff to estimate how many bytes are still to download.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Purchasing;
using obterix;
using XLua;

/// <summary>
/// Marked for XLua so Lua code can call into this component's public members.
/// </summary>
[LuaCallCSharp(GenFlag.No)]
public class Main : MonoBehaviour
{
    /// <summary>
    /// When true, Start runs the whole update flow against editor paths, and private Init reads
    /// files from the editor roots instead of the cloud URLs.
    /// </summary>
    public bool isLocalTest_ = false;
    //Windows, Android, IPhonePlayer, OSXEditor
    public RuntimePlatform localPlatform_;

    /// <summary>
    /// Used as the name of the knowledge-point config file and of its per-kpoint manifest in the
    /// editor test flow.
    /// </summary>
    public string localKPoint_ = "";
    /// <summary>
    /// Book names that Start passes to Init for the shared manifest and the per-book manifest; an
    /// empty name yields unprefixed mod keys (see BookModKey).
    /// </summary>
    public string localBookAll_ = "";
    public string localBook_ = "";

    /// <summary>
    /// Serialized copy of kconf_, set together with it by the public Init.
    /// </summary>
    public string kconfStr_;
    /// <summary>
    /// Config read by private Init for the cloud roots and by Start's completion for the initial
    /// asset list; it stays null until the public Init runs.
    /// </summary>
    public JsonData kconf_ = null;

    #region system
    void Start()
    {
        // Outside local test mode Start does nothing, so a caller must invoke Init itself.
        if (isLocalTest_)
        {
            // Downloads run strictly one after another: the shared manifest, then the kpoint
            // config, then the per-kpoint manifest. Each later step needs the data from the
            // earlier ones, and a failed step silently ends the chain.
            VUnityInstance<VCoroutineMgr>.Instance.StartCoroutine(rDownload(LocalDBMgr.HotfixConfPath_All_Editor(localPlatform_), (bool gotAll, byte[] allData) =>
            {
                if (gotAll)
                {
                    string allStr = System.Text.Encoding.UTF8.GetString(allData);
                    JsonData vhotfixAll = VExtend.ToJsonData(allStr);

                    VUnityInstance<VCoroutineMgr>.Instance.StartCoroutine(rDownload(string.Format("{0}/{1}.json", LocalDBMgr.KnowledgePointConfsRootPath_Editor, localKPoint_), (bool gotKConf, byte[] kconfData) =>
                    {
                        if (gotKConf)
                        {
                            string kconfStr = System.Text.Encoding.UTF8.GetString(kconfData);
                            JsonData kconf = VExtend.ToJsonData(kconfStr);

                            StartCoroutine(rDownload(LocalDBMgr.HotfixConfPath_Editor(localPlatform_, localKPoint_), (bool gotVhotfixData, byte[] vhotfixData) =>
                            {
                                if (gotVhotfixData)
                                {
                                    JsonData vhotfix = VExtend.ToJsonData(System.Text.Encoding.UTF8.GetString(vhotfixData));
                                    Debug.LogError("vhotfix " + vhotfix.ToJson());

                                    // The two per-file callbacks are left empty here because the
                                    // editor test reports no progress.
                                    Init(kconf, vhotfixAll, vhotfix, localBookAll_, localBook_, () =>
                                    {
                                        Debug.LogError("热更成功！！");

                                        LoadAB loadAB = gameObject.GetComponent<LoadAB>();
                                        // Reads kconf_["Base"]["others"][0]["initABAssets"], which
                                        // holds a JSON string, and parses it again into the asset
                                        // list for LoadAB. kconf_ is set by the time this runs
                                        // because Init assigns it before any download starts.
                                        string assetNames = VExtend.JGetString(VExtend.JGetRef<JsonData>(VExtend.JGetRef<JsonData>(VExtend.JGetRef<JsonData>(kconf_, "Base"), "others"), 0), "initABAssets");
                                        loadAB.InitLoadInfos(VExtend.ToJsonData(assetNames));
                                        loadAB.Init(gameObject.transform);
                                    }, (got, modName, file, data) =>
                                    {
                                    }, (modName, file, byteCnt) =>
                                    {
                                    });
                                }
                            }));
                        }
                    }));

                }
            }));
        }
    }
    #endregion

    #region game logic
    /// <summary>
    /// Deep-copies kpoint by round-tripping it through JSON, then adds every mod from other that
    /// the copy lacks. Mods already present in kpoint win, and other's "kpoint" entry is ignored.
    /// For example, kpoint {b:{m1}} with other {b:{m1,m2}} gives {b:{m1 from kpoint, m2 from
    /// other}}.
    /// </summary>
    public static JsonData MergeHotfix(JsonData kpoint, JsonData other)
    {
        JsonData hotfix = VExtend.ToJsonData(kpoint.ToJson());

        IDictionary itOnline = other;
        foreach (string book in itOnline.Keys)
        {
            if (book == "kpoint") continue;
            if (!hotfix.Contains(book))
            {
                hotfix[book] = new JsonData();
            }
            JsonData basedt = hotfix[book];
            IDictionary mods = other[book] as JsonData;
            foreach (string mod in mods.Keys)
            {
                if (!basedt.Contains(mod))
                {
                    basedt[mod] = mods[mod] as JsonData;
                }
            }
        }

        return hotfix;
    }
    #region main init (cal hotfix)
    /// <summary>
    /// kconf_ must be assigned before either manifest pass, because private Init reads the cloud
    /// roots from it. The shared-book manifest is finished before the per-book one starts, and
    /// onDone fires only after both have finished.
    /// </summary>
    public void Init(JsonData kconf, JsonData vhotfixAll, JsonData vhotfix, string bookAll, string book, Action onDone, Action<bool, string, string, byte[]> onEachFileDone, Action<string, string, int> onEachFileDownloading)
    {
        kconfStr_ = kconf.ToJson();
        kconf_ = kconf;
        Init(vhotfixAll, bookAll, () =>
        {
            Init(vhotfix, book, () =>
            {
                onDone();
            }, onEachFileDone, onEachFileDownloading);
        }, onEachFileDone, onEachFileDownloading);
    }

    /// <summary>
    /// Brings one book's local files in line with vhotfix. It compares vhotfix with the manifest
    /// saved last time under book and kpoint, or treats everything as new when no saved manifest
    /// exists.
    /// </summary>
    void Init(JsonData vhotfix, string book, Action onDone, Action<bool, string, string, byte[]> onEachFileDone, Action<string, string, int> onEachFileDownloading)
    {
        string kpoint = VExtend.JGetString(vhotfix, "kpoint");
        Debug.LogError("kpoint--" + kpoint);

        // Null when no manifest has been saved for this book and kpoint yet, which sends the code
        // down the first-install branch below.
        byte[] oldVHotfixData = LocalDBMgr.ReadBytes_Stream(LocalDBMgr.HotfixConfPath_Persistent(book, kpoint));

        // Combining delegates puts the save first in the invocation list, so the new manifest is
        // written before the caller's continuation runs. The save happens only if the chain
        // reaches onDone.
        onDone = new Action(() =>
        {
            LocalDBMgr.ForceCopyFile_Stream(System.Text.Encoding.UTF8.GetBytes(vhotfix.ToJson()), LocalDBMgr.HotfixConfPath_Persistent(book, kpoint));
        }) + onDone;

        // Reads kconf_["Base"]["info"][0].
        JsonData cInfo = VExtend.JGetRef<JsonData>(VExtend.JGetRef<JsonData>(VExtend.JGetRef<JsonData>(kconf_, "Base"), "info"), 0);
        string hotfixURLConf = VExtend.JGetString(cInfo, "hotfixURLConf");
        string cloudABRoot = "";
        string cloudLuaRoot = "";
        // Without hotfixURLConf, both roots come straight from the info entry. Otherwise
        // hotfixURLConf is a JSON array: index 3 is used as the Lua root, and index 2 (empty book)
        // or index 4 (named book) as the asset bundle root.
        if (string.IsNullOrEmpty(hotfixURLConf))
        {
            cloudABRoot = VExtend.JGetString(cInfo, "abRootURL");
            cloudLuaRoot = VExtend.JGetString(cInfo, "luaRootURL");
        }
        else
        {
            JsonData hfConf = VExtend.ToJsonData(hotfixURLConf);

            if (string.IsNullOrEmpty(book))
            {
                cloudABRoot = VExtend.JGetString(hfConf, 2);
            }
            else
            {
                cloudABRoot = VExtend.JGetString(hfConf, 4);
            }
            cloudLuaRoot = VExtend.JGetString(hfConf, 3);
            VLog.LogError("cloudABRoot --------------- " + cloudABRoot);
            VLog.LogError("cloudLuaRoot --------------- " + cloudLuaRoot);
        }
        Dictionary<string, string> cloudAssetRoots = null;
        // The keys here must match the mod keys of the manifests, because DownloadHotfix looks up
        // each mod's URL root by that key.
        if (isLocalTest_)
        {
            cloudAssetRoots = new Dictionary<string, string>
                    {
                        { BookModKey(book, "AssetBundles"), LoadAB.ABRootPath_Editor },
                        { "LuaScripts", obterix.VLuaMgr.ScriptRootPath_Editor},
                    };
        }
        else
        {
            cloudAssetRoots = new Dictionary<string, string>
                    {
                        { BookModKey(book, "AssetBundles"),  cloudABRoot},
                        { "LuaScripts", cloudLuaRoot},
                    };
        }
        // Persistent destinations keyed the same way. A manifest mod outside these two keys would
        // make the lookups below throw KeyNotFoundException.
        Dictionary<string, string> localRootPaths = new Dictionary<string, string>
        {
            { BookModKey(book, "AssetBundles"),  LoadAB.ABRootPath_Persistent(book)},
            { "LuaScripts", obterix.VLuaMgr.ScriptRootPath_Persistent},
        };
        // Downloads every listed file and overwrites the local copy. It reports false without
        // downloading when the list is empty. When any download fails, _onDone is never called, so
        // the chain stops before the manifest is saved.
        Action<Dictionary<string, string>, Dictionary<string, List<string>>, Action<bool>> DownloadAndForceWriteLocal = (cloudAssetRoots2, changes, _onDone) =>
        {
            if (TotalModFileCnt(changes) > 0)
            {
                DownloadHotfix(cloudAssetRoots2, changes, (got, modDatass2, cnt2) =>
                 {
                     if (got)
                     {
                         foreach (string modName in modDatass2.Keys)
                         {
                             if (modName == "kpoint") continue;
                             Dictionary<string, byte[]> files = modDatass2[modName];
                             string localRootPath = localRootPaths[modName];
                             foreach (string filename in files.Keys)
                             {
                                 byte[] data = files[filename];
                                 string destFileNameWithPath = string.Format("{0}/{1}", localRootPath, filename);
                                 // Skips any file whose name would resolve outside its mod root,
                                 // for example "../x" with "..", instead of writing it.
                                 if (!IsInsideRoot(localRootPath, destFileNameWithPath))
                                 {
                                     Debug.LogError("Invalid hotfix file path " + filename);
                                     continue;
                                 }
                                 LocalDBMgr.ForceCopyFile_Stream(data, destFileNameWithPath);
                             }
                         }
                         _onDone(true);
                     }
                 }, onEachFileDone, onEachFileDownloading);
            }
            else
            {
                _onDone(false);
            }
        };
        //hotfix add files
        if (oldVHotfixData != null)
        {
            VLog.LogError("oldVHotfixData " + oldVHotfixData);
            JsonData oldVHotfix = JsonMapper.ToObject(System.Text.Encoding.UTF8.GetString(oldVHotfixData));
            Dictionary<string, List<string>> addeds = CalAddedFiles(oldVHotfix, vhotfix);
            Dictionary<string, List<string>> removeds = CalRemovedFiles(oldVHotfix, vhotfix);
            Dictionary<string, List<string>> modifieds = CalModifiedFiles(oldVHotfix, vhotfix);
            // Deletion happens right away, before any download, so removed files are gone even if
            // a later download fails.
            if (TotalModFileCnt(removeds) > 0)
            {
                foreach (string modName in removeds.Keys)
                {
                    List<string> files = removeds[modName];
                    string localRootPath = localRootPaths[modName];
                    foreach (string filename in files)
                    {
                        string destFileNameWithPath = string.Format("{0}/{1}", localRootPath, filename);
                        // Uses the same containment check as the write path, so a crafted name
                        // cannot delete outside the root.
                        if (!IsInsideRoot(localRootPath, destFileNameWithPath))
                        {
                            Debug.LogError("Invalid hotfix file path " + filename);
                            continue;
                        }
                        File.Delete(destFileNameWithPath);
                    }
                }
            }
            DownloadAndForceWriteLocal(cloudAssetRoots, modifieds, (isNeedDownload) =>
            {
                DownloadAndForceWriteLocal(cloudAssetRoots, addeds, (isNeedDownload2) =>
                {
                    onDone();
                });
            });
        }
        else
        {
            // The seed holds only empty mods, so HotfixSub lists every file of every mod in
            // vhotfix as added. HotfixSub already treats a missing mod as empty, so the seed only
            // makes the shape explicit.
            Dictionary<string, List<string>> addeds = CalAddedFiles(
                    new JsonData { [BookModKey(book, "AssetBundles")] = new JsonData(), ["LuaScripts"] = new JsonData() }, vhotfix);
            DownloadAndForceWriteLocal(cloudAssetRoots, addeds, (isNeedDownload) =>
            {
                onDone();
            });
        }
    }
    #endregion
    #endregion

    #region assetbundle res download update
    /// <summary>
    /// Resolves both paths to absolute form. The trailing "/" on the root means a sibling such as
    /// root "/p/Lua" against "/p/LuaX/a" does not match. The length test rejects the root itself.
    /// Example: root "/p/Lua" with "/p/Lua/../a" resolves to "/p/a", which returns false.
    /// </summary>
    private static bool IsInsideRoot(string rootPath, string fileNameWithPath)
    {
        string rootFull = Path.GetFullPath(rootPath + "/");
        string fileFull = Path.GetFullPath(fileNameWithPath);
        return fileFull.Length > rootFull.Length && fileFull.StartsWith(rootFull, StringComparison.Ordinal);
    }

    /// <summary>
    /// Example: ("b1", "AssetBundles") gives "b1/AssetBundles"; an empty or null book gives just
    /// "AssetBundles".
    /// </summary>
    public static string BookModKey(string book, string mod)
    {
        if (string.IsNullOrEmpty(book))
            return mod;
        return string.Format("{0}/{1}", book, mod);
    }
    public int TotalModFileCnt(Dictionary<string, List<string>> mods)
    {
        int cnt = 0;
        foreach (List<string> lst in mods.Values)
        {
            cnt += lst.Count;
        }
        return cnt;
    }

    /// <summary>
    /// Starts one coroutine per file on this component, all running at once. Results are gathered
    /// into modDatass by mod and then by file name. onDone(true) fires once, when the last file
    /// arrives. The first failure fires onDone(false) once with whatever has been gathered, and
    /// later results still reach onEachFileDone. With no files at all, onDone never fires, which is
    /// why callers check TotalModFileCnt first.
    /// </summary>
    public void DownloadHotfix(Dictionary<string, string> cloudAssetRoots, Dictionary<string, List<string>> mods, Action<bool, Dictionary<string, Dictionary<string, byte[]>>, int> onDone, Action<bool, string, string, byte[]> onEachFileDone, Action<string, string, int> onEachFileDownloading)
    {
        // 所有的文件下载完才算
        int allCnt = 0;
        foreach (string modName in mods.Keys)
        {
            foreach (string file in mods[modName])
            {
                ++allCnt;
            }
        }
        int doneCnt = 0;
        bool failed = false;

        Dictionary<string, Dictionary<string, byte[]>> modDatass = new Dictionary<string, Dictionary<string, byte[]>>();

        Action<bool, string, string, byte[]> onEachDone = (got, modName, file, data) =>
        {
            if (got)
            {
                // After a failure, doneCnt can no longer reach allCnt, so the success branch
                // cannot also report completion.
                ++doneCnt;
                if (!modDatass.ContainsKey(modName))
                {
                    modDatass.Add(modName, new Dictionary<string, byte[]>());
                }
                // Dictionary.Add throws if the same file name appears twice for one mod.
                modDatass[modName].Add(file, data);

                onEachFileDone(got, modName, file, data);
                if (doneCnt == allCnt)
                {
                    onDone(true, modDatass, allCnt);
                }
            }
            else
            {
                onEachFileDone(got, modName, file, data);
                if (!failed)
                {
                    failed = true;
                    onDone(false, modDatass, allCnt);
                }
            }
        };

        foreach (string modName in mods.Keys)
        {
            //任意一个文件下载失败，整个资源更新失败，文件都得保持一致
            foreach (string file in mods[modName])
            {
                // The URL is the mod's cloud root plus the file name relative to it. The loop
                // variables are captured freshly on each iteration, so each callback reports its
                // own mod and file.
                string url = string.Format("{0}/{1}", cloudAssetRoots[modName], file);
                StartCoroutine(rDownload(url, (got, data) =>
                {
                    onEachDone(got, modName, file, data);
                }, byteCnt =>
                {
                    onEachFileDownloading(modName, file, byteCnt);
                }));
            }
        }
    }

    /// <summary>
    /// Sends a GET request with a buffer handler and polls once per frame, reporting the bytes
    /// received so far. It exits early as soon as a network or HTTP error shows up. On error it
    /// calls onDone(false, null); on success it reports the final byte count and then calls
    /// onDone(true, data). The request is disposed on both paths.
    /// </summary>
    public static IEnumerator rDownload(string url, Action<bool, byte[]> onDone = null, Action<int> onDownloading = null)
    {
        Debug.LogError("url--" + url);
        UnityWebRequest request = new UnityWebRequest(url);
        request.downloadHandler = new DownloadHandlerBuffer();
        request.SendWebRequest();
        while (!request.isDone)
        {
            if (request.isNetworkError || request.isHttpError)
            {
                break;
            }
            if (request.downloadedBytes > 0 && onDownloading != null)
            {
                onDownloading((int)request.downloadedBytes);
            }
            yield return new WaitForEndOfFrame();
        }

        if (request.isNetworkError || request.isHttpError)
        {
            Debug.LogError("Error " + request.error + " " + url);
            request.Dispose();
            if (onDone != null)
                onDone(false, null);
            yield break;
        }

        if (onDownloading != null)
        {
            onDownloading((int)request.downloadedBytes);
        }
        if (onDone != null)
            onDone(true, request.downloadHandler.data);
        request.Dispose();
    }


    /// <summary>
    /// Runs on the shared coroutine manager rather than on this component. Clearing onDone after
    /// the first call guarantees the callback fires at most once.
    /// </summary>
    public static void Download(string url, Action<bool, byte[]> onDone, Action<int> onDownloading = null)
    {
        VUnityInstance<VCoroutineMgr>.Instance.StartCoroutine(rDownload(url, (got, data) =>
        {
            if (onDone != null)
            {
                onDone(got, data);
                onDone = null;
            }
        }, onDownloading));
    }
    /// <summary>
    /// A failed download is reported with an empty string rather than null.
    /// </summary>
    public static void DownloadString(string url, System.Text.Encoding encode, Action<bool, string> onDone, Action<int> onDownloading = null)
    {
        Download(url, (got, data) =>
        {
            string text = "";
            if (got)
                text = encode.GetString(data);
            onDone(got, text);
        }, onDownloading);
    }
    #endregion

    #region hotfix
    /// <summary>
    /// Returns, for each mod in h1 except "kpoint", the files of h1 that are absent from the same
    /// mod in h2. Every mod of h1 gets an entry, even an empty list, and a mod missing from h2
    /// counts as empty. Example: h1 {L:{a,b}} and h2 {L:{a}} give {L:[b]}.
    /// </summary>
    public static Dictionary<string, List<string>> HotfixSub(JsonData h1, JsonData h2)
    {
        IDictionary itMain = h1;
        IDictionary itSub = h2;
        Dictionary<string, List<string>> remainder = new Dictionary<string, List<string>>();
        foreach (string modName in itMain.Keys)
        {
            if (modName == "kpoint") continue;
            IDictionary itMainSub = itMain[modName] as IDictionary;
            List<string> fileNames = new List<string>();
            IDictionary itSubSub = null;
            if (itSub.Contains(modName))
            {
                itSubSub = itSub[modName] as IDictionary;
            }
            else
            {
                itSubSub = new JsonData();
            }
            foreach (string fileName in itMainSub.Keys)
            {
                var data = itMainSub[fileName];
                if (!itSubSub.Contains(fileName))
                {
                    fileNames.Add(fileName);
                }
            }
            remainder.Add(modName, fileNames);
        }

        return remainder;
    }
    /// <summary>
    /// Files present in the new manifest but not the old one.
    /// </summary>
    public static Dictionary<string, List<string>> CalAddedFiles(JsonData oldHotfix, JsonData newHotfix)
    {
        return HotfixSub(newHotfix, oldHotfix);
    }
    /// <summary>
    /// Files present in the old manifest but not the new one.
    /// </summary>
    public static Dictionary<string, List<string>> CalRemovedFiles(JsonData oldHotfix, JsonData newHotfix)
    {
        return HotfixSub(oldHotfix, newHotfix);
    }

    /// <summary>
    /// Keeps the files that appear in the same mod of both manifests and whose element-0 md5
    /// differs. Example: old a=[x], new a=[y] gives [a]; if both are [x], a is dropped. Mods of the
    /// new manifest still get an entry even when it is empty.
    /// </summary>
    public static Dictionary<string, List<string>> CalModifiedFiles(JsonData oldHotfix, JsonData newHotfix)
    {
        IDictionary itOld = oldHotfix;
        IDictionary itNew = newHotfix;

        Dictionary<string, Dictionary<string, string>> remainder = new Dictionary<string, Dictionary<string, string>>();
        foreach (string modName in itNew.Keys)
        {
            if (modName == "kpoint") continue;
            IDictionary itNewSub = itNew[modName] as IDictionary;
            Dictionary<string, string> fileNames = new Dictionary<string, string>();
            foreach (string fileName in itNewSub.Keys)
            {
                if (itOld.Contains(modName) && (itOld[modName] as IDictionary).Contains(fileName))
                {
                    var d = oldHotfix[modName][fileName];
                    string md5 = VExtend.JGetString(oldHotfix[modName][fileName], 0);
                    fileNames.Add(fileName, md5);
                }
            }
            remainder.Add(modName, fileNames);
        }

        //把 remainder 中 md5 没有发生变化的，从remainder 中去掉
        List<Tuple<string, string>> t = new List<Tuple<string, string>>();
        foreach (var pn1 in remainder)
        {
            string modName = pn1.Key;
            if (modName == "kpoint") continue;
            var files = pn1.Value;
            foreach (var pn2 in files)
            {
                string file = pn2.Key;
                string md51 = pn2.Value;
                string md52 = VExtend.JGetString(newHotfix[modName][file], 0);
                if (md51 == md52)
                {
                    t.Add(new Tuple<string, string>(modName, file));
                }
            }
        }
        if (t.Count > 0)
        {
            foreach (var modNameFile in t)
            {
                remainder[modNameFile.Item1].Remove(modNameFile.Item2);
            }
        }

        //把 remainder 中的key都取出来，构成每个 mod 的新文件列表，方便下载时使用
        Dictionary<string, List<string>> remainder2 = new Dictionary<string, List<string>>();
        foreach (var modFiles in remainder)
        {
            if (!remainder2.ContainsKey(modFiles.Key))
            {
                remainder2.Add(modFiles.Key, new List<string>());
            }
            foreach (var files in modFiles.Value)
            {
                remainder2[modFiles.Key].Add(files.Key);
            }
        }

        return remainder2;
    }

    #region 计算下载量
    /// <summary>
    /// Sums element 1 (a missing value counts as 0) over every file in the book's AssetBundles mod
    /// and in LuaScripts, whether or not it is already on disk.
    /// </summary>
    public static int VHotfixTotalBytes(JsonData vhotfix, string book)
    {
        int bytes = 0;
        List<string> mods = new List<string>(){
            BookModKey(book, "AssetBundles"),
            "LuaScripts"};
        foreach (string mod in mods)
        {
            if (vhotfix.Contains(mod))
            {
                JsonData files = vhotfix.JGetRef<JsonData>(mod);
                foreach (string file in (files as IDictionary).Keys)
                {
                    JsonData fileState = files.JGetRef<JsonData>(file);
                    bytes += VExtend.JGetInt(fileState, 1, 0);
                }
            }
        }
        return bytes;
    }

    /// <summary>
    /// Bytes still needed for both the shared and the per-book manifest, measured against the
    /// manifests saved by earlier Init runs.
    /// </summary>
    public static int NeedDownloadBytes(JsonData vhotfixAll, JsonData vhotfix, string bookAll, string book)
    {
        return _NeedDownloadBytes(vhotfixAll, bookAll) + _NeedDownloadBytes(vhotfix, book);
    }

    /// <summary>
    /// Uses the same diff as private Init, limited to added and modified files, because removed
    /// files cost nothing to download. The sizes are read from the new manifest. With no saved
    /// manifest, every file counts.
    /// </summary>
    private static int _NeedDownloadBytes(JsonData vhotfix, string book)
    {
        int total = 0;

        string kpoint = VExtend.JGetString(vhotfix, "kpoint");
        byte[] oldVHotfixData = LocalDBMgr.ReadBytes_Stream(LocalDBMgr.HotfixConfPath_Persistent(book, kpoint));

        Dictionary<string, List<string>> descs = null;
        if (oldVHotfixData == null)
        {
            descs = CalAddedFiles(new JsonData { [BookModKey(book, "AssetBundles")] = new JsonData(), ["LuaScripts"] = new JsonData() }, vhotfix);
        }
        else
        {
            VLog.LogError("oldVHotfixData " + oldVHotfixData);
            JsonData oldVHotfix = JsonMapper.ToObject(System.Text.Encoding.UTF8.GetString(oldVHotfixData));
            Dictionary<string, List<string>> addeds = CalAddedFiles(oldVHotfix, vhotfix);
            Dictionary<string, List<string>> modifieds = CalModifiedFiles(oldVHotfix, vhotfix);
            descs = new Dictionary<string, List<string>>();
            List<Dictionary<string, List<string>>> list = new List<Dictionary<string, List<string>>> { addeds, modifieds };
            foreach (var dic in list)
            {
                foreach (var pn in dic)
                {
                    if (!descs.ContainsKey(pn.Key))
                    {
                        descs.Add(pn.Key, new List<string>());
                    }
                    List<string> files = descs[pn.Key];
                    foreach (var f in pn.Value)
                    {
                        files.Add(f);
                    }
                }
            }
        }

        if (descs != null || descs.Count > 0)
        {
            foreach (var pn in descs)
            {
                string mod = pn.Key;
                foreach (var filename in pn.Value)
                {
                    int bytes = VExtend.JGetInt(VExtend.JGetRef<JsonData>(VExtend.JGetRef<JsonData>(vhotfix, mod), filename), 1, 0);
                    total += bytes;
                }
            }
        }
        return total;
    }
    #endregion
    #endregion



    #region 计算下载量

    /// <summary>
    /// Waits the given number of seconds on scaled game time, then runs action if one was given.
    /// </summary>
    public static IEnumerator rWaitDo(float sec, Action action)
    {
        yield return new WaitForSeconds(sec);
        if (action != null) action();
    }
    #endregion
}
