/*
 * Wraps one AssetBundle obtained through ResDownLoad and offers coroutines that report progress
 * through one AbLoaderProgress object per call. LoadFromUri must run first. It starts the shared
 * DownLoader for the URL, polls its progress each frame, and stores the result in the private
 * bundle field. Contains, both asset loaders and ReleaseAssetBundle all read that field. Every
 * coroutine calls its callback repeatedly with partial progress and ends with a call at progress
 * 1, even when there is no bundle or asset, so callers should treat 1 as completion and check obj
 * for null.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class HotAbLoader : IAbLoader
{
    private AssetBundle bundle;
    public bool Contains(string name)
    {
        // Unity's implicit bool conversion makes this false when no bundle has been loaded.
        return bundle && bundle.Contains(name);
    }

    /// <summary>
    /// The name argument is not used; every asset of type T in the bundle is requested.
    /// </summary>
    public IEnumerator LoadAllAssetAsync<T>(string name, System.Action<AbLoaderProgress<Object[]>> callback) where T : Object
    {
        AbLoaderProgress<Object[]> result = new AbLoaderProgress<Object[]>(this);
        if (bundle == null)
        {
            //如果为空就返回
            result.progress = 1;
            callback(result);
            yield break;
        }
        //加载指定的ab包中name路径 resouses 
        AssetBundleRequest abRequest = bundle.LoadAllAssetsAsync<T>();
        while (!abRequest.isDone)
        {
            // A progress of exactly 1 is skipped here, so the final callback carrying the assets
            // is the only one the caller sees at 1.
            if (abRequest.progress != 1)
            {
                result.progress = abRequest.progress;
                callback(result);
            }
            // Yielding any non-null value in a Unity coroutine waits one frame.
            yield return 1;
        }
        result.progress = 1;
        result.obj = abRequest.allAssets;
        callback(result);
    }
    public IEnumerator LoadAssetAsync<T>(string name, System.Action<AbLoaderProgress<Object>> callback) where T : Object
    {
        AbLoaderProgress<Object> result = new AbLoaderProgress<Object>(this);
        if (bundle == null)
        {
            //如果为空就返回
            result.progress = 1;
            callback(result);
            yield break;
        }
        //加载指定的ab包中name路径 resouses 
        AssetBundleRequest abRequest = bundle.LoadAssetAsync<T>(name);
        while (!abRequest.isDone)
        {
            if (abRequest.progress != 1)
            {
                result.progress = abRequest.progress;
                callback(result);
            }
            yield return 1;
        }
        result.progress = 1;
        result.obj = abRequest.asset;
        callback(result);
    }
    public IEnumerator LoadFromUri(string uri, System.Action<AbLoaderProgress<AssetBundle>> callback)
    {
        AbLoaderProgress<AssetBundle> result = new AbLoaderProgress<AssetBundle>(this);
        // Prepare without a version returns the DownLoader cached for this URL with its query
        // string removed, so loads of the same URL share one download; with no version, DownLoad
        // bypasses the disk cache.
        ResDownLoad.DownLoader loader = ResDownLoad.instance.Prepare<AssetBundle>(uri);
        // DownLoad is started without awaiting and the loop polls instead; a loader that is
        // already downloading or already holds a result returns at once.
        loader.DownLoad();
        // The DownLoader's getter reports 0 instead of 1 while its object is still null, so this
        // loop ends only once a bundle is held.
        while (loader.progress < 1)
        {
            result.progress = loader.progress;
            callback(result);
            yield return 1;
        }
        //创建本地资源
        result.progress = 1;
        bundle = loader.GetObject<AssetBundle>();
        if (bundle == null)
        {
            Debug.LogError("IAbLoader: 下载的ab包为空, " + uri);
            callback(result);
            yield break;
        }
        result.obj = bundle;
        callback(result);
    }
    public void ReleaseAssetBundle()
    {
        //将手动加载的资源包含加载的对象进行释放
        if (bundle)
        {
            //true 资源包镜像和已经加载的对象都进行释放
            //false 释放资源包的镜像内存  已经加载好的资源对象不受影响
            bundle.Unload(true);
        }
    }
}

/// <summary>
/// Each call creates one instance and passes that same object to every callback, so a kept
/// reference sees its fields change across frames.
/// </summary>
public class AbLoaderProgress<T>
{
    public IAbLoader abLoader;
    public float progress;
    public T obj;
    public AbLoaderProgress(IAbLoader abLoader)
    {
        this.abLoader = abLoader;
        progress = 0;
        obj = default(T);
    }
}
