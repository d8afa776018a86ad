/// <summary>
/// A knowledge point inside a lesson's data; m_isComplexLevel 0 is an ordinary 3D lesson.
/// </summary>
public class CKnowledgeInfo
{
    public int m_isComplexLevel;
}
