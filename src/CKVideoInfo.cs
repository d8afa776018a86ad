/*
 * Video item data: one video URL string, string entries by int key and linked UI items by int key.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class CKVideoInfo : CKUIBase
{
    public string m_strVideoABURL = string.Empty;
    public Dictionary<int, string> m_DicVideosMap = new Dictionary<int, string>();
    public Dictionary<int, CKUIBase> m_DicUIBasesMap = new Dictionary<int, CKUIBase>();
}
