/*
 * Plain data for model labels: CKModelLabelInfo maps event ids to ModelLabelInfo entries, each
 * holding line lengths and rotations, label size and text, camera and target ids, a child path,
 * media URLs and a trigger id, all read by CKModelLabel.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 模型3DUI提示
/// </summary>
public class CKModelLabelInfo {
    //id
    public int m_ModelLabelID = 0;
    //label信息
    public Dictionary<int, ModelLabelInfo> m_ModelLabelsMap = new Dictionary<int, ModelLabelInfo>();    
}

/// <summary>
/// Label信息
/// </summary>
public class ModelLabelInfo : CKUIBase
{
    
    public string m_strName = "";
    //触发eventid
    public int m_EventID = 0;
    //高度线条
    public float m_fHeigh = 0;

    public Vector3 m_HeightRot = Vector3.zero;

    //长度线条
    public float m_fLength = 0;

    public Vector3 m_LengthRot = Vector3.zero;

    //指示器显示位置大小和旋转角度
    public Vector3 m_LabelRot = Vector3.zero;
    /// <summary>
    /// Final size of the background tween in CKModelLabel.
    /// </summary>
    public Vector2 m_LabelSize = Vector2.zero;

    //显示的填充内容
    
    //摄像头
    public int m_nCameraID = 0;

    //追随目标ID
    public int m_TargetID = 0;
    //追随目标子对象路径
    public string m_TargetPath = "";

    public string m_strLabel = "";
    public string m_strLabelContent ="";

    public string m_ImageUrl = "";

    public string m_VideoUrl = "";

    /// <summary>
    /// -1 means no event; the bulb button forwards only ids above -1.
    /// </summary>
    public int m_EventTriggerID = -1;
}
