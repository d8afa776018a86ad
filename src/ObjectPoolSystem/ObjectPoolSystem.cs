/*
 * Keeps reusable instances on LIFO stacks so they can be handed out and taken back instead of
 * being built each time. CPool builds plain objects with new T(), while CObjectPool clones a Unity
 * template with Object.Instantiate, and both cap how many idle items their stack holds.
 * CObjectPoolManager and CPoolManager sit on top through IPool<T>: an Init method must run first
 * to build and prewarm the pool, then Allocate and Free move items in and out while a counter
 * tracks how many are out. The Unity manager also parents, renames and shows or hides the pooled
 * GameObjects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace ObjectPoolSystem
{
    /// <summary>
    /// 对象池的基础数据结构类，一切对象池都基于该类计算
    /// </summary>
    public class CPool<T> : IPool<T> where T : new()
    {
        /// <summary>
        /// Idle items; the most recently freed item is the next one Allocate returns.
        /// </summary>
        protected Stack<T> itemPool;
        /// <summary>
        /// Cap on idle items kept; Free stores nothing once the stack holds this many.
        /// </summary>
        protected int m_nMAXNum;

        protected T itemObject;
        /// <summary>
        /// 构造方法传入“基类“，注：该基类不脱离对象池，仅作模板使用
        /// </summary>
        /// <param name="baseObject"></param>
        public CPool(T baseObject, int startSize = 16, int maxSize = 64)
        {
            this.itemObject = baseObject;
            this.m_nMAXNum  = maxSize;
            this.itemPool   = new Stack<T>(startSize);
        }

        /// <summary>
        /// 创建一个基于T类型的单元
        /// </summary>
        public T CreateItem()
        {
            // Each call stores the freshly built object in itemObject, replacing the reference
            // given to the constructor.
            this.itemObject = new T();
            return this.itemObject;
        }

        /// <summary>
        /// 申请一个T
        /// </summary>
        public T Allocate()
        {
            if (itemPool.Count <= 0)
            {
                return CreateItem();
            }
            return itemPool.Pop();
        }
        /// <summary>
        /// 释放一个T
        /// </summary>
        public void Free(T baseObject)
        {
            // When the stack already holds m_nMAXNum items the argument is not stored and stays
            // with the caller: with max 64 and 64 idle items, the next Free keeps nothing.
            if (this.m_nMAXNum > this.itemPool.Count)
            {
                this.itemPool.Push(baseObject);
            }
        }
        /// <summary>
        /// 减员，还可以塞人？
        /// </summary>
        /// <returns></returns>
        public bool AddPoolItem()
        {
            // True while Free would still accept an item, so managers can decide what to do with a
            // surplus item before freeing it.
            return this.itemPool.Count < this.m_nMAXNum;
        }
        /// <summary>
        /// 池子里有多少可用的T单元
        /// </summary>
        public int PoolItemNum()
        {
            return this.itemPool.Count;
        }
    }

    /// <summary>
    /// 继承自Object的对象池，用于GameObject。
    /// </summary>
    public class CObjectPool<T> : IPool<T> where T : Object
    {
        private Transform poolParent;
        private Stack<T> itemPool;
        private int m_nMAXNum;

        private T itemObject;
        /// <summary>
        /// 构造方法传入“基类“，注：该基类不脱离对象池，仅作模板使用
        /// </summary>
        /// <param name="baseObject"></param>
        public CObjectPool(T baseObject, int startSize = 16, int maxSize = 64)
        {
            this.itemObject = baseObject;
            this.m_nMAXNum  = maxSize;
            this.itemObject = baseObject;
            this.itemPool   = new Stack<T>(startSize);
        }
        /// <summary>
        /// 创建一个基于T类型的单元
        /// </summary>
        public T CreateItem()
        {
            // Clones the template passed to the constructor; the template itself is only read
            // here.
            return Object.Instantiate(this.itemObject);
        }

        /// <summary>
        /// 申请一个T
        /// </summary>
        public T Allocate()
        {
            T targetItem;
            if (itemPool.Count <= 0)
            {
                targetItem = CreateItem();
            }
            else
            {
                targetItem = itemPool.Pop();
            }
            return targetItem;
        }
        /// <summary>
        /// 释放一个T
        /// </summary>
        public void Free(T baseObject)
        {
            if (this.m_nMAXNum > this.itemPool.Count)
            {
                this.itemPool.Push(baseObject);
            }
        }

        public bool AddPoolItem()
        {
            return this.itemPool.Count < this.m_nMAXNum;
        }
        public int PoolItemNum()
        {
            return this.itemPool.Count;
        }
    }

    /// <summary>
    /// 包含对象池的上层封装，用来处理边界问题和初始化
    /// </summary>
    public class CObjectPoolManager<T> : IPoolManager<T> where T : Component
    {
        /// <summary>
        /// Backing pool, created by one of the Init methods, so an Init must run before Allocate,
        /// Free or the counts.
        /// </summary>
        private IPool<T> m_Pool;
        private Transform m_traParent;

        private T baseObject;
        /// <summary>
        /// Rises on every Allocate and falls on every Free, with no check that the freed object
        /// came from this pool, so it only reflects the balance of calls.
        /// </summary>
        private int m_nCurrUseNum;
        /// <summary>
        /// 初始化获得对象池需要知道基准对象 和 大小
        /// </summary>
        /// <param name="baseObject"></param>
        /// <param name="startSize"></param>
        /// <param name="maxSize"></param>
        public void InitPool(T baseObject, int startSize = 16, int maxSize = 64, Transform parent = null, string PoolName = "_PoolParent")
        {
            // A new GameObject named PoolName becomes the container and is placed under the given
            // parent, or at scene root when parent is null.
            Transform parentTrans = new GameObject(PoolName).transform;
            parentTrans.parent = parent;
            this.m_traParent = parentTrans;
            this.baseObject = baseObject;
            this.m_Pool = new CObjectPool<T>(baseObject, startSize, maxSize);
            // Prewarms startSize inactive clones, resetting each name to the template's so clones
            // do not keep Unity's (Clone) suffix. If startSize exceeds maxSize, clones past the
            // cap are refused by Free but stay in the hierarchy, inactive.
            for (int i = 0; i < startSize; i++)
            {
                T createItem = this.m_Pool.CreateItem();
                createItem.gameObject.name = baseObject.gameObject.name;
                createItem.transform.SetParent(parentTrans);
                createItem.gameObject.SetActive(false);
                this.m_Pool.Free(createItem);
            }
        }
        //池子里面的对象位置都是（0，0，0）让池子里面的对象保持对象原有的相对坐标
        public void InitGamePool(T baseObject, int startSize = 16, int maxSize = 64, Transform parent = null, string PoolName = "_PoolParent")
        {
            // Unlike InitPool, no container object is created; items are parented directly to the
            // given transform.
            m_traParent = parent;
            this.baseObject = baseObject;
            this.m_Pool = new CObjectPool<T>(baseObject, startSize, maxSize);
            for (int i = 0; i < startSize; i++)
            {
                T createItem = this.m_Pool.CreateItem();
                createItem.gameObject.name = baseObject.gameObject.name;
                // Local position and scale are copied while the clone is still unparented, and
                // SetParent's default then keeps that world placement, recomputing local values
                // against m_traParent.
                createItem.gameObject.transform.localPosition = baseObject.transform.localPosition;
                createItem.gameObject.transform.localScale = baseObject.transform.localScale;
                createItem.transform.SetParent(m_traParent);
                createItem.gameObject.SetActive(false);
                this.m_Pool.Free(createItem);
            }
        }

        //UI专用
        public void InitUIPool(T baseObject, int startSize = 16, int maxSize = 64, GameObject parent = null, string PoolName = "_PoolParent")
        {
            // parent is dereferenced at once, so this initializer needs a non-null GameObject.
            m_traParent = parent.transform;
            this.baseObject = baseObject;
            this.m_Pool = new CObjectPool<T>(baseObject, startSize, maxSize);
            for (int i = 0; i < startSize; i++)
            {
                T createItem = this.m_Pool.CreateItem();
                createItem.gameObject.name = baseObject.gameObject.name;
                // Parenting goes through the clone's RectTransform with worldPositionStays true,
                // so the template must carry one.
                createItem.GetComponent<RectTransform>().SetParent(m_traParent, true);
                createItem.gameObject.SetActive(false);
                this.m_Pool.Free(createItem);
            }
        }

        /// <summary>
        /// 申请一个对象，这个对象没有任何引用，可以用于任何节点
        /// </summary>
        /// <returns></returns>
        public T Allocate()
        {
            T item;
            // Items taken from the stack already sit under m_traParent, so only a fresh clone
            // needs parenting and renaming.
            if (this.m_Pool.PoolItemNum() > 0)
            {
                item = this.m_Pool.Allocate();
            }
            else
            {
                item = this.m_Pool.CreateItem();
                item.transform.SetParent(m_traParent);
                item.gameObject.name = baseObject.gameObject.name;
            }
            item.gameObject.SetActive(true);
            m_nCurrUseNum++;
            return item;
        }
        /// <summary>
        /// 回收一个对象，这个对象会被隐藏起来，等待下一次被申请
        /// </summary>
        /// <param name="obj"></param>
        public void Free(T obj)
        {
            m_nCurrUseNum--;

            // Room is checked before freeing so that a surplus item can be destroyed here: with
            // maxSize 64 and 64 idle items, a returned object is destroyed instead of hidden.
            if (this.m_Pool.AddPoolItem())
            {
                // Reparenting under m_traParent undoes wherever the caller moved the object while
                // it was in use.
                obj.transform.SetParent(m_traParent);
                obj.gameObject.SetActive(false);
                this.m_Pool.Free(obj);
            }
            else
            {
                Object.Destroy(obj.gameObject);
            }
        }
        /// <summary>
        /// 对象池中当前可用的对象数目
        /// </summary>
        /// <returns></returns>
        public int PoolItemNum()
        {
            return this.m_Pool.PoolItemNum();
        }
        /// <summary>
        /// 返回当前正在被使用的obj总数
        /// </summary>
        public int CurrUseNum()
        {
            return this.m_nCurrUseNum;
        }
    }
    /// <summary>
    /// 包含对象池的上层封装，用来处理边界问题和初始化
    /// </summary>
    public class CPoolManager<T> : IPoolManager<T> where T : new()
    {
        private IPool<T> m_Pool;      
        private int m_nCurrUseNum;
        /// <summary>
        /// 初始化获得对象池需要知道基准对象 和 大小
        /// </summary>
        /// <param name="baseObject"></param>
        /// <param name="startSize"></param>
        /// <param name="maxSize"></param>
        public void InitPool(T baseObject, int startSize = 16, int maxSize = 64, Transform parent = null, string PoolName = "")
        {
            // Prewarms startSize items built with new T(); the first CreateItem call replaces the
            // baseObject reference that CPool stored.
            this.m_Pool = new CPool<T>(baseObject, startSize, maxSize);
            for (int i = 0; i < startSize; i++)
            {
                T createItem = this.m_Pool.CreateItem();
                this.m_Pool.Free(createItem);
            }
        }
        /// <summary>
        /// 申请一个对象，这个对象没有任何引用，可以用于任何节点
        /// </summary>
        /// <returns></returns>
        public T Allocate()
        {
            T item;
            item = this.m_Pool.Allocate();
            if (item == null)
            {
                item = this.m_Pool.CreateItem();
            }
            m_nCurrUseNum++;
            return item;
        }
        /// <summary>
        /// 回收一个对象，等待下一次被申请
        /// </summary>
        /// <param name="obj"></param>
        public void Free(T obj)
        {
            m_nCurrUseNum--;

            // A surplus plain object beyond the cap is not destroyed; the pool just keeps no
            // reference to it.
            if (this.m_Pool.AddPoolItem())
            {
                this.m_Pool.Free(obj);
            }
        }
        /// <summary>
        /// 对象池中当前可用的对象数目
        /// </summary>
        /// <returns></returns>
        public int PoolItemNum()
        {
            return this.m_Pool.PoolItemNum();
        }
        /// <summary>
        /// 返回当前正在被使用的obj总数
        /// </summary>
        public int CurrUseNum()
        {
            return this.m_nCurrUseNum;
        }
    }
}
