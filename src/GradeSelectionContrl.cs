/*
 * Supplies the grade list to a reusable scroller. After base setup, Start builds twelve GradeSItem
 * entries, from the first grade through the last senior-high year, in that order and each with an
 * empty code, and assigns them to CellData.
 */
using System.Collections.Generic;
using UnityEngine;
using ReuseScroller;

[System.Serializable]
public struct GradeSItem
{
    public string name;
    public string code;
    public GradeSItem(string _name, string _code)
    {
        name = _name;
        code = _code;
    }
}

public class GradeController : BaseController<GradeSItem>
{
    protected override void Start()
    {
        base.Start();
        List<GradeSItem> GradeSItemDta = new List<GradeSItem>();
        GradeSItemDta.Add(new GradeSItem("一年级", ""));
        GradeSItemDta.Add(new GradeSItem("二年级", ""));
        GradeSItemDta.Add(new GradeSItem("三年级", ""));
        GradeSItemDta.Add(new GradeSItem("四年级", ""));
        GradeSItemDta.Add(new GradeSItem("五年级", ""));
        GradeSItemDta.Add(new GradeSItem("六年级", ""));
        GradeSItemDta.Add(new GradeSItem("七年级", ""));
        GradeSItemDta.Add(new GradeSItem("八年级", ""));
        GradeSItemDta.Add(new GradeSItem("九年级", ""));
        GradeSItemDta.Add(new GradeSItem("高一", ""));
        GradeSItemDta.Add(new GradeSItem("高二", ""));
        GradeSItemDta.Add(new GradeSItem("高三", ""));
        CellData = GradeSItemDta;
    }
}
