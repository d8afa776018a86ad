/*
 * Event hub keyed by integer codes, holding handlers in two tables: immediate listeners run inside
 * the notify call, while listeners registered with isListenAsyncThread are wrapped in closures and
 * queued. Queued closures run only when UpdateAction is called, in the order they were queued.
 * Each code maps to a list whose element type comes from the registering method, either Action<T>
 * or UserInfoChangeDelegate, and notify and remove cast to that type. Removing a code's last
 * handler drops the code from its table.
 */
using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;

public delegate void UserInfoChangeDelegate();

public class ListenEventManager
{
    // 同步事件
    public void UpdateAction(int nMaxAction = -1)
    {
        int nTemp = 0;
        // With the default -1 the short-circuit skips the counter and the queue is drained; with
        // 2, nTemp checks 0 and 1 pass and 2 stops, so at most two actions run.
        while (nMaxAction == -1 || (nTemp++) < nMaxAction)
        {
            // Resolves to the parameterless private overload, which runs one queued action and
            // reports whether any remain.
            if (!UpdateAction())
            {
                break;
            }
        }
    }

    private bool UpdateAction()
    {
        if (AsyncThreadAction.Count <= 0)
        {
            return false;
        }

        // The action runs before it is removed, so actions it queues itself land behind the
        // current head.
        if (AsyncThreadAction[0] != null)
        {
            AsyncThreadAction[0]();
            AsyncThreadAction.Remove(AsyncThreadAction[0]);
        }

        if (AsyncThreadAction.Count <= 0)
        {
            return false;
        }

        return true;
    }

    // 监听常量 参数
    private Hashtable m_listenerMap = new Hashtable();
    // 异步监听常量 参数
    private Hashtable m_AsyncListenerMap = new Hashtable();
    // 异步线程任务
    private List<System.Action> AsyncThreadAction = new List<System.Action>();

    /// <summary>
    /// 添加监听
    /// </summary>
    /// <param name="constCode">常量 代号</param>
    /// <param name="handler">代理对象</param>
    public void AddListener<T>(int constCode, System.Action<T> handler, bool isListenAsyncThread = false)
    {
        if (handler == null)
            return;
        var callBackMap = isListenAsyncThread ? m_AsyncListenerMap : m_listenerMap;

        List<System.Action<T>> lst = null;

        if (!callBackMap.ContainsKey(constCode))
        {
            lst = new List<System.Action<T>>();
            lst.Add(handler);
            callBackMap.Add(constCode, lst);
        }
        else
        {
            // The cast throws InvalidCastException if this code already holds handlers of a
            // different type in the same table.
            lst = (List<System.Action<T>>)callBackMap[constCode];
            // Generic registration allows the same handler to be added more than once, and it is
            // then called once per entry.
            lst.Add(handler);
        }
    }

    public void AddListener(int constCode, UserInfoChangeDelegate changeCallback, bool isListenAsyncThread = false)
    {
        if (changeCallback == null)
            return;

        var callBackMap = isListenAsyncThread ? m_AsyncListenerMap : m_listenerMap;

        List<UserInfoChangeDelegate> lst = null;

        if (!callBackMap.ContainsKey(constCode))
        {
            lst = new List<UserInfoChangeDelegate>();
            lst.Add(changeCallback);
            callBackMap.Add(constCode, lst);
        }
        else
        {
            lst = (List<UserInfoChangeDelegate>)callBackMap[constCode];

            // Unlike the generic overload, a delegate already registered for this code is not
            // added again.
            if (lst.Contains(changeCallback))
                return;
            lst.Add(changeCallback);
        }
    }

    /// <summary>
    /// 移除监听
    /// </summary>
    /// <param name="constCode">常量 代号</param>
    /// <param name="changeCallback">代理对象</param>
    public void RemoveListener(int constCode, UserInfoChangeDelegate changeCallback)
    {
        if (changeCallback == null)
            return;

        // Both tables are checked, so one call removes the handler whether it was registered as
        // immediate or queued.
        if (m_listenerMap.ContainsKey(constCode))
        {
            RemoveListener(constCode, changeCallback, m_listenerMap);
        }

        if (m_AsyncListenerMap.ContainsKey(constCode))
        {
            RemoveListener(constCode, changeCallback, m_AsyncListenerMap);
        }
    }

    public void RemoveListener<T>(int constCode, System.Action<T> handler)
    {
        if (handler == null)
            return;

        if (m_listenerMap.ContainsKey(constCode))
        {
            RemoveListener<T>(constCode, handler, m_listenerMap);
        }

        if (m_AsyncListenerMap.ContainsKey(constCode))
        {
            RemoveListener<T>(constCode, handler, m_AsyncListenerMap);
        }
    }

    private void RemoveListener(int constCode, UserInfoChangeDelegate changeCallback, Hashtable map)
    {
        var lst = (List<UserInfoChangeDelegate>)map[constCode];
        // List.Remove drops only the first matching entry, so a handler added twice needs two
        // removals.
        if (lst.Contains(changeCallback))
        {
            lst.Remove(changeCallback);
            if (lst.Count <= 0)
            {
                map.Remove(constCode);
            }
        }
    }

    private void RemoveListener<T>(int constCode, System.Action<T> handler, Hashtable map)
    {

        var lst = (List<System.Action<T>>)map[constCode];
        if (lst.Contains(handler))
        {
            lst.Remove(handler);
            if (lst.Count <= 0)
            {
                map.Remove(constCode);
            }
        }
    }


    public void NotifyListenerHasChange(int constCode)
    {
        if (m_listenerMap.ContainsKey(constCode))
        {
            NotifyListenerHasChange(constCode, m_listenerMap);
        }

        if (m_AsyncListenerMap.ContainsKey(constCode))
        {
            NotifyListenerHasChange(constCode, m_AsyncListenerMap);
        }
    }

    public void NotifyListenerHasChange<T>(int constCode, T arg1)
    {
        if (m_listenerMap.ContainsKey(constCode))
        {
            NotifyListenerHasChange(constCode, arg1, m_listenerMap);
        }

        if (m_AsyncListenerMap.ContainsKey(constCode))
        {
            NotifyListenerHasChange(constCode, arg1, m_AsyncListenerMap);
        }
    }

    private void NotifyListenerHasChange(int constCode, Hashtable map)
    {
        var calllbackList = (List<UserInfoChangeDelegate>)map[constCode];
        for (int i = 0; i < calllbackList.Count; ++i)
        {
            UserInfoChangeDelegate callbackFun = calllbackList[i];
            if (callbackFun != null)
            {
                // Queued closures capture the handler at notify time, so removing it afterwards
                // does not stop a call already queued.
                if (map == m_AsyncListenerMap)
                {
                    AsyncThreadAction.Add(() => { callbackFun.Invoke(); });
                }

                else
                {
                    callbackFun.Invoke();
                    // If the handler removed itself, the next entry shifted into slot i; stepping
                    // i back keeps it from being skipped. With [A, B] where A unregisters, i drops
                    // to -1 and the loop calls B at index 0.
                    if (i >= calllbackList.Count || calllbackList[i] != callbackFun)
                    {
                        --i;
                    }
                }
            }
        }
    }

    private void NotifyListenerHasChange<T>(int constCode, T arg1, Hashtable map)
    {
        var calllbackList = (List<System.Action<T>>)map[constCode];
        for (int i = 0; i < calllbackList.Count; ++i)
        {
            System.Action<T> callbackFun = calllbackList[i];
            if (callbackFun != null)
            {
                if (map == m_AsyncListenerMap)
                {
                    AsyncThreadAction.Add(() => { callbackFun.Invoke(arg1); });
                }
                else
                {
                    callbackFun.Invoke(arg1);
                    // Same self-removal guard as the parameterless version, applied to Action<T>
                    // lists.
                    if (i >= calllbackList.Count || calllbackList[i] != callbackFun)
                    {
                        --i;
                    }
                }
            }
        }
    }


}
