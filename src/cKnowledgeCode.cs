/// <summary>
/// Groups string constants that identify kinds of knowledge content. The short codes cover "0"
/// through "9" with no gaps or repeats, and a few twelve-digit strings and one lettered code sit
/// alongside them.
/// </summary>
public class CKnowledgeCode
{
    //通识知识内容 
    public const string GENERALIZATION_CODE = "0";
    //专业知识内容 
    public const string SPECIAL_CODE = "1";

    public const string GENERALIZATION_SPORTS_CODE = "2";

    public const string GENERALIZATION_PHYSICS_CODE = "3";
    public const string SPECIAL_PHYSICS_CODE = "4";

    public const string GENERALIZATION_CHEMISTRY_CODE = "5";

    public const string GENERALIZATION_GEOGRAPHY_03010 = "721910803010";
    public const string GENERALIZATION_GEOGRAPHY_TIANTI = "721910803110";

    public const string ENERALIZATION_PHYSICS_02013 = "978708402013";

    public const string ENERALIZATION_PHYSICS_03013 = "978709403013";

    public const string GENERALIZATION_SCIENCE_CODE = "6";

    public const string GENERALIZATION_SPORTSMIDEXAM_CODE = "7";

    public const string SPECIAL_SCIENCE_CODE = "8";

    /// <summary>
    /// Unlike every other value here, this code contains letters, so it cannot be parsed as a
    /// number.
    /// </summary>
    public const string GEO_8_1 = "geo_8_1";

    /// <summary>
    /// Uses the last single digit, so any further short code would need two characters.
    /// </summary>
    public const string SPECIAL_CHEMISTRY_CODE = "9";
}
