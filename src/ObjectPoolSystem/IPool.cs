namespace ObjectPoolSystem
{
    /// <summary>
    /// A pool of copies of one template: make, hand out, take back.
    /// </summary>
    public interface IPool<T>
    {
        T CreateItem();
        T Allocate();
        void Free(T item);
        bool AddPoolItem();
        int PoolItemNum();
    }

    /// <summary>
    /// The setup around a pool that the panels use.
    /// </summary>
    public interface IPoolManager<T>
    {
    }
}
