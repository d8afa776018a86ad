/*
 * Holds one user's profile as plain mutable values: identity, contact, school, job, region, grade,
 * identity-card and teacher fields. Every property reads and writes its backing field directly,
 * with no validation or conversion. Whatever a caller assigns is exactly what later readers get.
 * The class does no work beyond holding these values.
 */
using UnityEngine;

public class CUserInfo
{
    public CUserInfo()
    {
    }

    /// <summary>
    /// Both IDs start as empty strings rather than null, so readers can compare or concatenate them
    /// without a null check.
    /// </summary>
    public string m_realID= string.Empty;
    public string m_guID = string.Empty;

    /// <summary>
    /// 用户ID
    /// </summary>
    private string m_strUserID = string.Empty;
    /// <summary>
    /// The setter stores the value as given. Assigning null replaces the empty-string default with
    /// null.
    /// </summary>
    public string StrUserID
    {
        get { return m_strUserID; }
        set
        {
            m_strUserID = value;
        }
    }

    /// <summary>
    /// 昵称
    /// </summary>
    private string strUserName = string.Empty;
    public string StrUserName
    {
        get { return strUserName; }
        set
        {
            strUserName = value;
        }
    }

    private string strName = string.Empty;
    public string StrName
    {
        get { return strName; }
        set { strName = value; }
    }

    /// <summary>
    /// 账号
    /// </summary>
    private string strUserAccount = string.Empty;
    public string StrUserAccount
    {
        get { return strUserAccount; }
        set
        {
            strUserAccount = value;
        }
    }

    /// <summary>
    /// 手机号
    /// </summary>
    private string strPhoneNumber = string.Empty;
    public string StrPhoneNumber
    {
        get { return strPhoneNumber; }
        set
        {
            strPhoneNumber = value;
        }
    }

    /// <summary>
    /// 学校ID
    /// </summary>
    private string strSchoolID = "1";
    /// <summary>
    /// Unlike most text fields here, the school ID starts as the non-empty string "1". A fresh
    /// instance therefore never reports an empty school ID.
    /// </summary>
    public string StrSchoolID
    {
        get { return strSchoolID; }
        set
        {
            strSchoolID = value;
        }
    }

    /// <summary>
    /// 学校名字
    /// </summary>
    private string strSchoolName = string.Empty;
    public string StrSchoolName
    {
        get { return strSchoolName; }
        set
        {
            strSchoolName = value;
        }
    }

    /// <summary>
    /// 职业ID
    /// </summary>
    private string strJobID = "0";//职业id
    /// <summary>
    /// The job ID also starts non-empty, as "0". A check for an empty string will not detect an
    /// unset job.
    /// </summary>
    public string StrJobID
    {
        get { return strJobID; }
        set
        {
            strJobID = value;
        }
    }

    /// <summary>
    /// 工作名字
    /// </summary>
    private string strJobName = string.Empty;//职业名字
    public string StrJobName
    {
        get { return strJobName; }
        set
        {
            strJobName = value;
        }
    }

    /// <summary>
    /// 地址
    /// </summary>
    public string StrAddress { get; set; } = string.Empty;

    /// <summary>
    /// 邮件
    /// </summary>
    public string m_strMail = string.Empty;

    /// <summary>
    /// 状态码
    /// </summary>
    public string m_strCode = string.Empty;

    /// <summary>
    /// 邀请码
    /// </summary>
    public string m_strInvitation = string.Empty;

    public  string m_Token = string.Empty;

    public  string m_strPCdoe = string.Empty;
    public  string m_strPName = string.Empty;
    public  string m_strCityCdoe = string.Empty;
    public  string m_strCityName = string.Empty;
    public  string m_strCCdoe = string.Empty;
    public  string m_strDistrictCode = string.Empty;
    public  string m_strDistrictName = string.Empty;

    public string m_strClassName = string.Empty;
    /// <summary>
    /// The grade ID and grade name start as a non-empty pair, a placeholder ID and prompt text. A
    /// check for empty strings will not detect an unset grade.
    /// </summary>
    public string m_strGradeID= "-1";
    public string m_strGradeName = "请选择年级";
    /// <summary>
    /// The field is a float, so fractional day counts are kept, and it starts at zero.
    /// </summary>
    public float m_FreeDay = 0f ; //当前体验卡可玩天数
    public string m_strFocusCateId = string.Empty;

    public string m_idCard01 = string.Empty;
    /// <summary>
    /// The property only forwards to the public field m_idCard01, so writing through either route
    /// changes the same storage. The second card and both URLs have no property.
    /// </summary>
    public string Str_idCard01
    {
        get
        {
            return m_idCard01;
        }
        set
        {
            m_idCard01 = value;
        }
    }

    public string m_idCard02 = string.Empty;
    public string m_idCardUrl01 = string.Empty;
    public string m_idCardUrl02 = string.Empty;

    /// <summary>
    /// Not initialized, so it starts as false.
    /// </summary>
    public bool m_IsFree;

	/// <summary>
	/// These two auto-properties have no initializer and start as null, unlike the string fields
	/// around them.
	/// </summary>
	public string StrOpenCount { get; set; }

	public string StrPicture { get; set; }

    /// <summary>
    /// This public flag is a separate field from IsTeacher, and nothing here links the two.
    /// </summary>
    public bool isCheckingTeacher;
    private bool isTeacher = false;
	public bool IsTeacher { get { return isTeacher; } set
        {
            isTeacher = value;
        }
    }

    /// <summary>
    /// Explicitly starts false. Nothing in this class sets it.
    /// </summary>
    public bool IsValidatePhone { get; set; } = false;

}
