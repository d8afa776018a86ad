/*
 * Data holders: a UI component keeps a list of entries, and each entry has IDs and label text.
 */
using System.Collections.Generic;
using UnityEngine;

public class CKListToggleInfo : CKUIBase
{
    public List<ListToggleInfo> m_ListToggleInfos = new List<ListToggleInfo>();
}

public class ListToggleInfo
{
    public int m_ID;
    public int m_nEventID = -1;
    public int m_nCloseEventID = -1;
    public string m_strContent = "";
}
