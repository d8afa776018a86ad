/// <summary>
/// An order's state; the value is the server's OrderState (the order list filters on "0", "1" and
/// "4").
/// </summary>
public enum eOrderState
{
    eWait = 0,
    eSuccess = 1,
    eRefunding = 2,
    eRefudFnish = 3,
    eCancel = 4,
}
