/*
 * UI event list data: a resource name and, for each integer key, a list of event ids.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CUIEventListInfo : CKUIBase
{
    public string m_ResName = string.Empty;
    public Dictionary<int, List<int>> m_EventIDMap = new Dictionary<int, List<int>>();
}
