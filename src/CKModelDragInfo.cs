/*
 * Drag setup data: a container id maps integer keys to entries that pair a model with a UI target
 * and a move type.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CKModelDragContainerInfo
{
    public int m_containerId;
    public Dictionary<int, CKModelDragContainerSubInfo> m_infoDic = new Dictionary<int, CKModelDragContainerSubInfo>();
}

public class CKModelDragContainerSubInfo
{
    public CKModelInfo m_ModelInfo;
    public CKUIBase m_TargetInfo;
    public eModelDragMoveType m_MoveType;
}
