/// <summary>
/// Pool ids, used as the pool's starting size.
/// </summary>
public enum eObjectPoolType
{
    eShopItemBook,
}
