/*
 * Groups model data under a container id, keyed by integer.
 */
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.EventSystems;
using UnityEngine.UI;
public class CKModelContainerInfo
{
    public int m_containerId;
    public Dictionary<int, CKModelInfo> m_modelDic = new Dictionary<int, CKModelInfo>();

}
