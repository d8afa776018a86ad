/*
 * Frame animation data: SetSprite requests each URL in m_UrlMaps through NetworkMgr and appends
 * every sprite that loads, and GetImages hands out a frame by index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CKImageAnimationInfo : CKUIBase
{
    public int m_EnventId = 0;
    public float m_TotalTime = 0;
    public int m_Times = 1;
    List<Sprite> m_Images = new List<Sprite>();

    public void SetSprite()
    {
        // Clearing first lets a repeat call rebuild the frame list instead of appending
        // duplicates.
        m_Images.Clear();
        for (int i = 0; i < m_UrlMaps.Count; i++)
        {
            Singleton<NetworkMgr>.GetInst().GetSprite(m_UrlMaps[i], (isSucceess, msg, sprite) =>
            {
                if (isSucceess)
                {
                    m_Images.Add(sprite);
                }
            }
            );
        }
    }
    public List<string> m_UrlMaps = new List<string>();

    public Sprite GetImages(int num)
    {
        if (m_Images.Count <= 0)
        {
            Debug.Log("m_Images is NULL!");
            return null;
        }
        if (num < m_Images.Count)
        {
            return m_Images[num];
        }
        // Indices wrap around the loaded count: with 3 loaded frames, num 7 gives 7 % 3 = 1.
        return m_Images[num % m_Images.Count];
    }
}
