/// <summary>
/// A script object that Lua implements and C# shows; XLua's generated IFirstBridge calls it.
/// </summary>
public interface IFirst
{
    void Show();
}
