/// <summary>
/// A lesson object that shows or hides itself when its K event opens or closes it ("OC").
/// </summary>
public interface IOcInterface
{
    void OcResponse(bool isOpen);
}
