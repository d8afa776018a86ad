/*
 * Initial grade choice, holding the grade id and name as strings.
 */
using UnityEngine;

public class InitializeInfo
{
    // 年级ID
    public string m_GradeId;
    // 年级名称
    public string m_GradeName;
}
