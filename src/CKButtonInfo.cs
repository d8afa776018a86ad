/*
 * UI button data: an event id (-1 by default), sprite URLs for its states and tip text.
 */
using UnityEngine;
public class CKButtonInfo : CKUIBase
{
    public int m_nEventID = -1;
    public string m_strImageURL = string.Empty;

    public string m_HighlightedSpriteUrl = string.Empty;
    public string m_PressedSpriteUrl = string.Empty;
    public string m_strTips = string.Empty;

}
