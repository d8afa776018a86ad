/*
 * Plain data for a grade group: its title and its entries, which start empty.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
public class GradeItemRootInfo
{
    public string m_name;
    public List<GradeItemInfo> gradeItemInfoList = new List<GradeItemInfo>();
}
