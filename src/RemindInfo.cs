using UnityEngine;

/// <summary>
/// 提示窗口类
/// </summary>
public class RemindInfo
{
    /// <summary>
    /// Sets which buttons RemindPanel shows and what confirm does.
    /// </summary>
    public eRemindType m_RemindType;//提示类型  
    public string m_Content;//提示内容

}
