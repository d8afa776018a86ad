/// <summary>
/// Data for one answer option: the ID sent through CKEventManager on click, its text, its image
/// URLs, and the explanations for a correct and a wrong answer.
/// </summary>
public class CKnowledgeOptionButtonInfo : CKUIBase
{
    public int m_optionID;
    public string optionText;
    public string m_strImageURL = "";
    public string m_HighlightedSpriteUrl = "";
    public string m_PressedSpriteUrl = "";
    public string m_strExplainCorrectText = "";
    public string m_strExplainErrorText = "";
}
