/// <summary>
/// Guide texts of the lever experiment.
/// </summary>
public static class PhyContanst
{
    public const string Text_Level_Guide04 = "<color=#FFFFFF00>w</color>分析表中的数据，归纳杠杆的平衡条件：动力×动力臂＝阻力×阻力臂（F1L1＝F2L2）。";
}
