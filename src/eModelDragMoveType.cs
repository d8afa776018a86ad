/// <summary>
/// The axes a dragged model may move along; lesson JSON gives it as a number.
/// </summary>
public enum eModelDragMoveType
{
    eX,
    eY,
    eXY,
}
