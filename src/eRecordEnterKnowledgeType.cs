/// <summary>
/// Where a knowledge point was opened from, so leaving it can return there.
/// </summary>
public enum eRecordEnterKnowledgeType
{
    eHome,
    eClass,
    eSearch,
}
