/*
 * Record of one AB entry's version (default "-1"), URL, path and last-use time; Copy writes this
 * record's version, URL and path into the given record and leaves its m_LastUseTime unchanged.
 */
using System;

/// <summary>
/// AB包信息
/// </summary>
public class CABInfo {
	public string m_ABVersion = "-1";
	public string m_ABURL = string.Empty;
	public string m_ABPath = string.Empty;

    public DateTime m_LastUseTime;

    /// <summary>
    /// 拷贝数据
    /// </summary>
    /// <param name="info"></param>
    public void Copy(CABInfo info) {
		info.m_ABPath = this.m_ABPath;
		info.m_ABURL = this.m_ABURL;
		info.m_ABVersion = this.m_ABVersion;
	}
}
