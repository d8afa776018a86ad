/// <summary>
/// The textbook filter's groups, and Select for a chip already picked.
/// </summary>
public enum SizerType
{
    Senior,
    Junior,
    Primary,
    Category,
    Semester,
    Select,
}
