/// <summary>
/// What the web page asks of the lesson view.
/// </summary>
public class CRecvMsg2Web
{
    /// <summary>
    /// The camera's drag mode (0 holds the camera still): KnowleageWindowScience sets 1 to rotate
    /// and 2 to move.
    /// </summary>
    public static class PanelType
    {
        public const int Rotaion = 1;
        public const int Move = 2;
    }
}
