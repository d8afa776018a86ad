/*
 * Builds file-system paths and runs file utilities for a data folder that sits beside the
 * project's Assets folder (the parent of Application.dataPath) and under persistentDataPath. Most
 * path properties join segments with "/" and turn backslashes into forward slashes. The editor
 * copy methods mirror a source tree into persistent storage through CopyFile_Editor. That method
 * recurses through folders, rebuilds each file's relative path under the target and writes it with
 * ForceCopyFile_Stream, which creates missing folders and overwrites files. ReadBytes_Stream
 * returns null for a missing file, and LoadAB relies on this.
 */
using UnityEngine;
using obterix;
using System.IO;
using LitJson;

public class LocalDBMgr : VUnityInstance<LocalDBMgr>
{

	protected override void _OnCreate()
	{
		base._OnCreate();
	}

	protected override void _OnDestroy()
	{
		base._OnDestroy();
	}

	public static string LocalDBPath
	{
		get
		{
			DirectoryInfo directory = new DirectoryInfo(Application.dataPath);
			// Example: dataPath "C:/Proj/Assets" gives "C:/Proj/LocalDB"; the Replace turns any
			// backslashes from FullName into forward slashes.
			return string.Format("{0}/{1}", directory.Parent.FullName, "LocalDB").Replace('\\', '/');
		}
	}

	public static string ABExportPath
	{
		get
		{
			DirectoryInfo directory = new DirectoryInfo(Application.dataPath);
			return string.Format("{0}/{1}", directory.Parent.FullName, "AssetBundles").Replace('\\', '/');
		}
	}

	public static string ABExportPath_WinEditor
	{
		get
		{
			DirectoryInfo directory = new DirectoryInfo(Application.dataPath);
			// Unlike ABExportPath, this joins with a backslash and does not normalize separators.
			return string.Format("{0}\\{1}", directory.Parent.FullName, "AssetBundles");
		}
	}

	public static string LocalDBConfPath
	{
		get
		{
			return string.Format("{0}/{1}", LocalDBPath, "LocalDBConf.json");
		}
	}


	public static string LocalDBEncryPath
	{
		get { return EncryRoot; }
	}

	public static string EncryRoot
	{
		get
		{
			DirectoryInfo directory = new DirectoryInfo(Application.dataPath);
			return string.Format("{0}/{1}", directory.Parent.FullName, "Encry").Replace('\\', '/');
		}
	}
	public static string EncryLuaScriptsRoot
	{
		get
		{
			return string.Format("{0}/{1}", EncryRoot, "LuaScripts");
		}
	}

	/// <summary>
	/// Any other platform yields "", which leaves an empty segment in hotfix paths, for example
	/// LocalDB/Hotfix//vhotfix_all.json.
	/// </summary>
	public static string ToPlatformStr(RuntimePlatform platform)
	{
		var platformStr = "";
		if (platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.WindowsPlayer)
		{
			platformStr = "win";
		}
		else if (platform == RuntimePlatform.Android)
		{
			platformStr = "android";
		}
		else if (platform == RuntimePlatform.IPhonePlayer)
		{
			platformStr = "ios";
		}
		return platformStr;
	}

	public static string HotfixConfPath_All_Editor(RuntimePlatform platform)
	{
		return string.Format("{0}/{1}/{2}/{3}.json", LocalDBPath, "Hotfix", ToPlatformStr(platform), "vhotfix_all");
	}

	public static string HotfixConfPath_Editor(RuntimePlatform platform, string kpoint)
	{
		// Example: Android with kpoint "k1" gives LocalDB/Hotfix/android/vhotfix_k1.json.
		return string.Format("{0}/{1}/{2}/{3}_{4}.json", LocalDBPath, "Hotfix", ToPlatformStr(platform), "vhotfix", kpoint);
	}


	public static string HotfixConfPath_Persistent(string book, string kpoint)
	{
		if (string.IsNullOrEmpty(book))
		{
			return string.Format("{0}/{1}/{2}_{3}.json", Application.persistentDataPath, "Hotfix", "vhotfix", kpoint);
		}
		else
		{
			// Example: book "b1" with kpoint "k1" gives
			// persistentDataPath/Books/b1/Hotfix/vhotfix_k1.json.
			return string.Format("{0}/{1}/{2}/{3}/{4}_{5}.json", Application.persistentDataPath, "Books", book, "Hotfix", "vhotfix", kpoint);
		}
	}

	public static void CopyLuaScriptsToLocal_Editor()
	{
		var fromRootPath = VLuaMgr.ScriptRootPath_Editor;
		var toRootPath = VLuaMgr.ScriptRootPath_Persistent;
		if (!Directory.Exists(toRootPath))
		{
			Directory.CreateDirectory(toRootPath);
		}
		// The root is passed both as the fixed base and as the starting point, so each copied file
		// keeps its path relative to that root.
		CopyFile_Editor(fromRootPath, fromRootPath, toRootPath, true);
	}

	public static void CopyEncryLuaScriptsToLocal_Editor()
	{
		var fromRootPath = LocalDBMgr.EncryLuaScriptsRoot;
		Debug.LogError("root " + fromRootPath);
		var toRootPath = VLuaMgr.ScriptRootPath_Persistent;
		if (!Directory.Exists(toRootPath))
		{
			Directory.CreateDirectory(toRootPath);
		}
		CopyFile_Editor(fromRootPath, fromRootPath, toRootPath, true);
	}

	public static void CopyABToLocal_Editor()
	{
		// Only logs that the feature is out of date; nothing is copied.
		Debug.LogError("该功能过期");
	}



	public static string KnowledgePointConfsRootPath_Editor
	{
		get
		{
			return string.Format("{0}/{1}", LocalDBPath, "KnowledgePointConfs");
		}
	}

	public static string KnowledgePointConfsRootPath_Persistent
	{
		get
		{
			return string.Format("{0}/{1}", Application.persistentDataPath, "KnowledgePointConfs");
		}
	}
	public static void CopyKnowledgePointConfsToLocal_Editor()
	{
		var fromRootPath = KnowledgePointConfsRootPath_Editor;
		var toRootPath = KnowledgePointConfsRootPath_Persistent;
		if (!Directory.Exists(toRootPath))
		{
			Directory.CreateDirectory(toRootPath);
		}
		CopyFile_Editor(fromRootPath, fromRootPath, toRootPath, true);
	}
	/// <summary>
	/// staticFromPath stays the fixed root through the recursion while fromPath walks the tree. A
	/// file's target is toPath plus its path after the root and one separator. Example: root
	/// "/a/src" and file "/a/src/x/y.lua" give "x/y.lua", so the target is toPath/x/y.lua. The cut
	/// is by length, so backslashes in FullName do not matter before the Replace.
	/// </summary>
	public static void CopyFile_Editor(string staticFromPath, string fromPath, string toPath, bool withoutMeta = false)
	{
		if (!Directory.Exists(fromPath))
		{                  //判断是否是文件夹
			FileInfo fileInfo = new FileInfo(fromPath);
			// With withoutMeta set, the editor's .meta files are not copied.
			if (withoutMeta && fileInfo.Extension == ".meta")
			{ return; }
			Debug.Log("fromPath - " + fromPath);
			Debug.Log("staticFromPath - " + staticFromPath);
			var folder = fromPath.Substring(staticFromPath.Length + 1);
			var targetFilePath = string.Format("{0}/{1}", toPath, folder);
			targetFilePath = targetFilePath.Replace('\\', '/');
			Debug.Log(targetFilePath);
			ForceCopyFile_Editor(fromPath, targetFilePath);
		}
		else
		{                                          //判断是文件夹
			DirectoryInfo directory = new DirectoryInfo(fromPath);
			FileSystemInfo[] fileList = directory.GetFileSystemInfos();    //得到文件夹下的所有文件和文件夹
			for (int i = 0; i < fileList.Length; i++)
			{
				CopyFile_Editor(staticFromPath, fileList[i].FullName, toPath, withoutMeta);
			}
		}
	}

	public static void ForceCopyFile_Editor(string filePath, string targetFilePath)
	{
		ForceCopyFile_Stream(File.ReadAllBytes(filePath), targetFilePath);
	}



	public static void ForceCopyFile_Stream(byte[] bytes, string targetFilePath)
	{
		// Splits on "/" only, so targetFilePath must already use forward slashes, as
		// CopyFile_Editor ensures.
		string[] folderList = targetFilePath.Split('/');
		string targetFolderPath = "";
		var maxIndex = folderList.Length - 1;
		// Joins every segment except the last (the file name). Example: "/a/b/c.txt" splits to
		// ["", "a", "b", "c.txt"] and gives "/a/b", keeping the leading slash.
		for (int i = 0; i < maxIndex; i++)
		{
			if (i == maxIndex - 1) targetFolderPath += folderList[i];
			else targetFolderPath += folderList[i] + "/";

		}
		if (!(Directory.Exists(targetFolderPath)))
		{                   //判断目标路径下有没有这个文件夹
			Directory.CreateDirectory(targetFolderPath);
		}
		// FileMode.Create replaces any existing file at the target.
		FileStream fs1 = new FileStream(targetFilePath, FileMode.Create);
		BinaryWriter w = new BinaryWriter(fs1);
		//根据上面创建的文件流创建写数据流  
		w.Write(bytes);
		w.Close();
		//关闭文件流  
		fs1.Close();
		//关闭流  
	}

	public static byte[] ReadBytes_Stream(string url)
	{
		byte[] bytes = null;
		if (File.Exists(url))
		{
			FileStream fs = new FileStream(url, FileMode.Open);
			BinaryReader r = new BinaryReader(fs);
			// Reads the whole file in one call; the length is cast to int for ReadBytes.
			bytes = r.ReadBytes((int)r.BaseStream.Length);
			r.Close();
			fs.Close();
		}
		return bytes;
	}



	public static void DeleteFolder(string path)
	{
		if (System.IO.Directory.Exists(path))
		{
			System.IO.DirectoryInfo dirInfo = new System.IO.DirectoryInfo(path);
			// Attributes are cleared on the folder, and each file is set to Normal before
			// deletion, so read-only entries do not block removal.
			dirInfo.Attributes = 0;
			foreach (string file in System.IO.Directory.GetFileSystemEntries(path))
			{
				if (System.IO.File.Exists(file))
				{
					System.IO.File.SetAttributes(file, System.IO.FileAttributes.Normal);
					System.IO.File.Delete(file);
				}
				else
				{
					// Entries that are not files are subfolders, emptied recursively first,
					// because Directory.Delete(path) without the recursive flag needs the folder
					// to be empty.
					DeleteFolder(file);
				}
			}
			System.IO.Directory.Delete(path);
		}
	}

}
