/*
 * Builds a file manifest for one kpoint and writes it as UTF-8 JSON to exportFileName_ under the
 * local DB path. The kpoint is cut from the export file name. Each entry of hotfixDirs_ is walked
 * by SearchEachFile_Editor, and each file becomes relativePath → [md5, byte length] under a key
 * equal to that dir string. AssetBundles dirs walk the kpoint subfolder, keep only the platform's
 * folder and prefix keys with the kpoint. LuaScripts can be read from the encrypted root instead.
 */
using LitJson;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

//选中Hotfix_Config/vhotfix_x_xx.asset，然后GenHotfix会把Hotfix文件夹下的遍历，建立md5数组，导出json数据到path - x_xx_conf.json
//Hotfix视为最小知识点单元，主知识点单元或者小知识点单元均视为Hotfix
//生成以知识点1级文件夹为基础
public class GenHotfixConf : MonoBehaviour {
    public string exportFileName_;
    public List<string> hotfixDirs_;
    public bool isEncryLuaScripts_;
    public RuntimePlatform platform_;

    public bool isKnowledgePoint_ = true;
    public bool recusiveAB_ = true;
    public string book_ = "";

    public void GenHotfix() {
        // "LuaScripts":{"kpoint_1_0_1/BaseSeat.lua":["7ed4e01f2148d46a2725a0ca8a7e03ec", 10225],"kpoint_1_0_2/BaseSeat.lua":["7ed4e01f2148d46a2725a0ca8a7e03ec", 10225]}, 
        JsonData jdAll = new JsonData();

        //kpoint_x_xx
        var kpoint = "";
        if (string.IsNullOrEmpty(book_)) {
            // With no book, the third path segment names the asset, and with a book, the fourth.
            // The extension is dropped and the "vhotfix_" prefix removed, so
            // "Hotfix/Config/vhotfix_1_02.asset" gives "1_02". A segment shorter than the prefix
            // throws.
            kpoint = (exportFileName_.Split('/')[2].Split('.')[0]);
        } else {
            kpoint = (exportFileName_.Split('/')[3].Split('.')[0]);
        } 

        kpoint = kpoint.Substring("vhotfix_".Length);

        Debug.LogError("kpoint " + kpoint);

        var platStr = LocalDBMgr.ToPlatformStr(platform_);

        jdAll["kpoint"] = kpoint;

        //多个路径
        foreach (var dir in hotfixDirs_) {
            //AssetBundles Lua
            var dirRoot = dir;

            //包含AssetBundle的文件夹需要加个平台后缀
            var plat = (string)null;
            // For a dir containing "AssetBundles", the walk root becomes dir/kpoint, for example
            // "AssetBundles/1_02". The platform string is passed as the only folder name to enter.
            if (dirRoot.Contains("AssetBundles")) {
                dirRoot = string.Format("{0}/{1}", dirRoot, kpoint);
                plat = platStr;
            }

            bool subRecusive = true;
            // Only AssetBundles dirs follow recusiveAB_, and other dirs are walked recursively.
            if (dir.Contains("AssetBundles")) {
                subRecusive = recusiveAB_;
            }

            //AssetBundles/kpoint_1_0_1/ios
            var hotfixDirPath = TotalPath(dirRoot);
            // Only the exact dir "LuaScripts" switches to the encrypted root when the flag is set,
            // and that root is joined with dir.
            if (dir == "LuaScripts" && isEncryLuaScripts_) {
                hotfixDirPath = EncryTotalPath(dir);
            }

            JsonData jdFiles = new JsonData();

            // Forcing Object type makes an empty folder still write as a JSON object.
            jdFiles.SetJsonType(JsonType.Object);

            GenHotfixConf.SearchEachFile_Editor(hotfixDirPath, hotfixDirPath, (relativeFilename, data) => {
                if (dir.Contains("AssetBundles")) {
                    // Keys are relative to dir/kpoint, so the kpoint is put back, turning "ios/a"
                    // into "1_02/ios/a".
                    relativeFilename = string.Format("{0}/{1}", kpoint, relativeFilename);
                }

                var md5 = CalMD5HashString(data);

                var length = data.Length;

                var jdRow = new JsonData();
                jdRow.Add(md5);
                jdRow.Add(length);

                // Files yielding the same relative name overwrite one another, and the last one
                // read wins.
                jdFiles[relativeFilename] = jdRow;

                Debug.LogError(string.Format("{0}:{1}", relativeFilename, md5));
            }, true, subRecusive, plat);

            jdAll[dir] = jdFiles;
        }

        // The manifest goes to the export file name joined to the local DB path, the same base
        // used for reading.
        LocalDBMgr.ForceCopyFile_Stream(System.Text.Encoding.UTF8.GetBytes(jdAll.ToJson()), TotalPath(exportFileName_));
    }

    public static string TotalPath(string path) {
        return string.Format("{0}/{1}", LocalDBMgr.LocalDBPath, path);
    }
    public static string EncryTotalPath(string path) {
        return string.Format("{0}/{1}", LocalDBMgr.LocalDBEncryPath, path);
    }

    /// <summary>
    /// In recursive mode, a file path reports its path relative to staticFromPath, with Length+1
    /// dropping the separator and backslashes turned into '/'. So "/db/Lua" with "/db/Lua/a\b.lua"
    /// gives "a/b.lua". onlyFolderName filters only the first level, because the recursive call
    /// passes no folder name. In flat mode only direct files are read and onlyFolderName is
    /// ignored.
    /// </summary>
    public static void SearchEachFile_Editor(string staticFromPath, //传一个不变的路径，传多了就取子路径名，传少了前面多了个/，传空值则前面不多
        string fromPath, System.Action<string, byte[]> onReadFile, bool withoutMeta = false, bool recursive = true, string onlyFolderName = null) {
        if (recursive) {
            if (!Directory.Exists(fromPath)) {
                var fileInfo = new FileInfo(fromPath);
                // With withoutMeta set, ".meta" files are skipped.
                if (withoutMeta && fileInfo.Extension == ".meta") return;

                Debug.LogError("fromPath - " + fromPath + " - staticFromPath.Length " + staticFromPath.Length);

                var subPath = fromPath.Substring(staticFromPath.Length + 1);
                subPath = subPath.Replace('\\', '/');
                var data = LocalDBMgr.ReadBytes_Stream(fromPath);
                onReadFile(subPath, data);
                return;
            }

            var fileInfos = new DirectoryInfo(fromPath).GetFileSystemInfos();
            foreach (var file in fileInfos) {
                if ((!string.IsNullOrEmpty(onlyFolderName))) {
                    //有config，Dirs_x_config
                    if (Directory.Exists(file.FullName) && file.Name != onlyFolderName) {
                        Debug.LogError("file.Name - " + file.Name);
                        continue;
                    }
                }

                SearchEachFile_Editor(staticFromPath, file.FullName, onReadFile, withoutMeta, recursive);
            }
        } else {
            var fileInfos = new DirectoryInfo(fromPath).GetFileSystemInfos();
            foreach (var file in fileInfos) {
                var p = file.FullName;
                if (!Directory.Exists(p)) {
                    var fileInfo = new FileInfo(p);
                    if (withoutMeta && fileInfo.Extension == ".meta") continue;
                    var subPath = p.Substring(staticFromPath.Length + 1);
                    subPath = subPath.Replace('\\', '/');
                    var data = LocalDBMgr.ReadBytes_Stream(p);
                    onReadFile(subPath, data);
                }
            }
        }
    }

    /// <summary>
    /// Returns the same 32-character lowercase hex MD5 as in the test behaviour.
    /// </summary>
    public static string CalMD5HashString(byte[] data) {
        var md5 = new MD5CryptoServiceProvider();
        var bytes = md5.ComputeHash(data);
        var sb = new StringBuilder();
        for (int i = 0, c = bytes.Length; i < c; i++) {
            // 将每个byte转换为两位十六进制，然后小写格式拼接到字符串上
            sb.Append(bytes[i].ToString("x2"));
        }
        return sb.ToString();
    }
}
