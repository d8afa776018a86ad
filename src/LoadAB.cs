/*
 * Loads asset bundles from persistent storage and instantiates prefabs named in a JSON load list.
 * InitLoadInfos turns each entry of the form [bundleName, [assetNames], book] into a LoadABInfo.
 * Init then reads every listed bundle into memory, keyed by bundle name, and only afterwards
 * instantiates each listed asset under the given parent. The LoadAsset overloads look bundles up
 * in the same dictionary. Clear, also run from OnDestroy, unloads them all.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class LoadABInfo
{
	public string abName_;
	public List<string> loads_;
	public string book_;

	public LoadABInfo() { }

	public LoadABInfo(string abName, List<string> loads, string book)
	{
		this.abName_ = abName;
		this.loads_ = loads;
		this.book_ = book;
	}
}

[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class LoadAB : MonoBehaviour
{
	/// <summary>
	/// Keyed by abName_. Two infos with the same bundle name would make Dictionary.Add throw in
	/// Init.
	/// </summary>
	private Dictionary<string, AssetBundle> bundles_ = new Dictionary<string, AssetBundle>();

	public List<LoadABInfo> loadABInfos_;

	public static string ABRootPath_Editor
	{
		get
		{
			return string.Format("{0}/{1}", LocalDBMgr.LocalDBPath, "AssetBundles");
		}
	}

	/// <summary>
	/// Example: book "b1" gives persistentDataPath/Books/b1/AssetBundles, while null or "" gives
	/// persistentDataPath/AssetBundles.
	/// </summary>
	public static string ABRootPath_Persistent(string book)
	{
		if (string.IsNullOrEmpty(book))
		{
			return string.Format("{0}/{1}", UnityEngine.Application.persistentDataPath, "AssetBundles");
		}
		else
		{
			return string.Format("{0}/{1}/{2}/{3}", Application.persistentDataPath, "Books", book, "AssetBundles");
		}
	}

	void OnDestroy()
	{
		Clear();
	}

	public void InitLoadInfos(JsonData loadLists) {

		loadABInfos_ = new List<LoadABInfo>();
		for (int i = 0, max = loadLists.Count; i < max; i++)
		{
			var info = loadLists.JGetRef<JsonData>(i, null);
			var ab_key = info.JGetString(0);
			var loads = info.JGetRef<JsonData>(1, null);
			// A missing book becomes "", which selects the shared bundle root in
			// ABRootPath_Persistent.
			var book = info.JGetString(2) ?? "";
			var loadsList = new List<string>();
			for (int j = 0, jmax = loads.Count; j < jmax; j++)
			{
				loadsList.Add(loads.JGetString(j));
			}
			loadABInfos_.Add(new LoadABInfo(ab_key, loadsList, book));
		}
	}


	public void Init(Transform parent)
	{

		if (null != loadABInfos_ && loadABInfos_.Count > 0)
		{

			foreach (var info in loadABInfos_)
			{
				var ab_key = info.abName_;
				var book = info.book_;
				// A bundle whose file is missing returns null and is not added, so later lookups
				// for that name return null instead of an object.
				var bundle = LoadBundle(string.Format("{0}/{1}", ABRootPath_Persistent(book), ab_key));
				if (null != bundle)
				{
					bundles_.Add(ab_key, bundle);
				}
			}

			// This second pass starts only after every bundle has been put in bundles_, so no
			// instantiation runs against a partly filled dictionary.
			foreach (var info in loadABInfos_)
			{
				foreach (var assetName in info.loads_)
				{
					LoadGameObject(info.abName_, assetName, parent);
				}
			}
		}
	}

	public void Clear()
	{
		if (null != bundles_ && bundles_.Count > 0)
		{
			foreach (var bundle in bundles_.Values)
			{
				// Passing true also unloads assets already loaded from the bundle, not just the
				// bundle data.
				bundle.Unload(true);
			}
			bundles_.Clear();
		}

	}

	private AssetBundle LoadBundle(string url)
	{
		// ReadBytes_Stream returns null when the file does not exist; no bundle is loaded then.
		var bytes = LocalDBMgr.ReadBytes_Stream(url);
		if (null == bytes)
		{
			return null;
		}
		return AssetBundle.LoadFromMemory(bytes);
	}

	/// <summary>
	/// Returns the new instance parented under parent, or null when abName was never loaded.
	/// </summary>
	public GameObject LoadGameObject(string abName, string assetName, Transform parent)
	{
		AssetBundle bundle = null;
		if (bundles_.TryGetValue(abName, out bundle))
		{
			VLog.LogError("ab - " + abName + " - " + bundle);
			VLog.LogError(assetName);
			return GameObject.Instantiate(bundle.LoadAsset<GameObject>(assetName), parent);
		}
		return null;
	}

	public T LoadAsset<T>(string abName, string assetName) where T : UnityEngine.Object
	{
		AssetBundle bundle = null;
		if (bundles_.TryGetValue(abName, out bundle))
		{
			return bundle.LoadAsset<T>(assetName);
		}
		// For UnityEngine.Object types default(T) is null, matching the non-generic overload
		// below.
		return default(T);
	}

	public UnityEngine.Object LoadAsset(string abName, string assetName, Type type)
	{
		AssetBundle bundle = null;
		if (bundles_.TryGetValue(abName, out bundle))
		{
			return bundle.LoadAsset(assetName, type);
		}
		return null;
	}
}
