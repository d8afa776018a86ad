/*
 * Plain data for a sort item: content text, image URL and explanation text.
 */
using UnityEngine;
using UnityEngine.UI;

public class CKnowledgeSortItemAInfo: CKUIBase
{
    public string m_content;
    public string m_imgUrl;
    public string m_explainStr;
}
