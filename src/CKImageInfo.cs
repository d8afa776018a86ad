/*
 * Image item data with lazy sprite loading: GetSprite serves a cached sprite for a key, or fetches
 * that key's URL through NetworkMgr, caches the result and passes it on, while IsCanLoad reports
 * whether a key is already cached.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CKImageInfo : CKUIBase
{
    public string m_strDefaultImageURL = string.Empty;
    public Dictionary<int, string> m_DicImagesMap = new Dictionary<int, string>();
    public Dictionary<int, CKUIBase> m_DicUIBaseMap = new Dictionary<int, CKUIBase>();
    Dictionary<int, Sprite> m_DicSpriteMap = new Dictionary<int, Sprite>();
    public Vector3 m_UISpacePos = Vector3.zero;
    public int m_Camrea;


    /// <summary>
    /// If the key has neither a cached sprite nor a URL entry, callback is never invoked.
    /// </summary>
    public void GetSprite(int key, Action<Sprite> callback)
    {
        if (m_DicSpriteMap.ContainsKey(key))
        {
            callback(m_DicSpriteMap[key]);
            return;
        }
        if (m_DicImagesMap.ContainsKey(key))
        {
            Singleton<NetworkMgr>.GetInst().GetSprite(m_DicImagesMap[key], (isSuccess, msg, sprite) =>
            {
                // Guards against two overlapping requests for one key, where the second Add would
                // throw.
                if (!m_DicSpriteMap.ContainsKey(key))
                    m_DicSpriteMap.Add(key, sprite);
                callback(sprite);
            });
        }
    }

    public bool IsCanLoad(int key)
    {
        return m_DicSpriteMap.ContainsKey(key);
    }
}
