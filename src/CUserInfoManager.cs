using System.Collections.Generic;

/// <summary>
/// The session: the signed-in user, login state, the current book, lesson and order, and the voice
/// switch. One instance lives for the whole run.
/// </summary>
public class CUserInfoManager
{
    public static CUserInfoManager instance = new CUserInfoManager();

    public CUserInfo m_UserInfo = new CUserInfo();
    public bool m_LoginStatus;
    public InitializeInfo m_InitializeInfo = new InitializeInfo();

    public int m_CurrKID;
    public int m_CurrBID;
    public int m_CurrSubjectID;
    public string m_CurrSubjectName = string.Empty;
    public string m_CurrKnowledgeName = string.Empty;
    public string m_CurrKnowledgeVersion = string.Empty;
    /// <summary>
    /// The current lesson's ComplexLevel ("3" is physics).
    /// </summary>
    public string m_nCurrKnowledgeType = string.Empty;
    public string m_BroadcastSportName = string.Empty;
    public eRecordEnterKnowledgeType m_RecordEnterKnowledgeType;
    public bool IsOpenVoice = true;
    public string m_LabelContent = string.Empty;

    public OrderInfo m_OrderInfo = new OrderInfo();
    public List<ShopBookItem> m_DicBookInfo = new List<ShopBookItem>();
    public bool isOrderEnterPay;
    public RemindInfo m_RemindInfo = new RemindInfo();
    public bool m_IsFristFreePanelTipContent;
}
