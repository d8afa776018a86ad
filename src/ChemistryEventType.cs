/// <summary>
/// Chemistry experiment event ids on EventMgr; CKSpecialChemistryInteractivePanel listens on the
/// same ids as bare numbers.
/// </summary>
public static class ChemistryEventType
{
    public const int PlayAnim = 6021;
    public const int FinishTriggerScene = 6022;
    public const int ActiveItemCloseState = 6023;
    public const int UIItemLabel = 6025;
    public const int UIArrowTarget = 6026;
}
