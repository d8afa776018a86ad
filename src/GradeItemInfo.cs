/*
 * Plain data for one grade entry: its display name and identifier.
 */
using UnityEngine;
public class GradeItemInfo
{
    public string m_name;
    public string m_id;
}
