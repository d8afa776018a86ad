/*
 * Model item data on top of the 3D defaults: URL, m_ABName and version strings, animation clips by
 * int key, click event ids and loop counts by string key, an event id (-1 by default) and child 3D
 * items.
 */
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.EventSystems;
using UnityEngine.UI;
public class CKModelInfo : CK3DBASE
{
    public string m_ModelUrl = string.Empty;
    public string m_ABName = string.Empty;
    public string m_strVersion = string.Empty;
    public Dictionary<int, string> m_ModelAnimationClips = new Dictionary<int, string>();
    public Dictionary<string, int> m_ModelClickEvents = new Dictionary<string, int>();
    public int m_EventId = -1;
    public string m_MeshName = string.Empty;
    public Dictionary<int, CK3DBASE> m_Dic3DBASEMap = new Dictionary<int, CK3DBASE>();

    public Dictionary<string, int> m_ModelAnimLoopNums = new Dictionary<string, int>();
}
