/// <summary>
/// What the web page asks of the lesson view.
/// </summary>
public class CRecvMsg2Web
{
    /// <summary>
    /// The camera's drag mode: move or rotate.
    /// </summary>
    public static class PanelType
    {
        public const int Move = 0;
        public const int Rotaion = 1;
    }
}
