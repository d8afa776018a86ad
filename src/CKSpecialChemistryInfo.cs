/*
 * Plain data records: one for a panel button and its content text, one pairing questions with
 * answers by index.
 */
using System.Collections.Generic;
using UnityEngine;

public class CKSpecialChemistryInfo
{
    public string m_panelId;
    public string m_btnName;
    public eSpecialCheBtnType m_btnType;
    public string m_content;
}

public class CKSpecialChemistryDiscussInfo
{
    public List<string> m_question = new List<string>();

    public List<string> m_answer = new List<string>();
}
