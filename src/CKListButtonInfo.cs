/*
 * UI list data: a named list of button entries, each with its own id, event id (-1 by default),
 * image URL, image name and icon name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class CKListButtonInfo : CKUIBase
{
    public List<ListButtonInfo> m_ListButtonInfos = new List<ListButtonInfo>();
    public string m_strName = string.Empty;
}

public class ListButtonInfo 
{
    public int m_ID;
    public int m_nEventID =-1;
    public string m_strImageURL = string.Empty;
    public string m_strImageName = string.Empty;
    public string m_strIconName = string.Empty;
}
