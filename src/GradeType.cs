/// <summary>
/// School stages; the value is a grade's ParentId on the server (SizerPanel reads the same 13, 14
/// and 15).
/// </summary>
public enum GradeType
{
    ePrimarySchool = 13,
    eMiddelSchool = 14,
    eHighShcool = 15,
}
