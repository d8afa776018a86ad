/*
 * Routes integer event codes to typed listener delegates and separately drains a list of deferred
 * actions. eventDic maps each code to one entry whose delegate shape is fixed by the first
 * AddEventListener call for that code. Later adds, triggers and removes for that code cast the
 * entry back to the same shape, then combine, invoke or detach delegates on it. UpdateAction runs
 * queued actions front to back, up to an optional limit per call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 事件管理器  
///  1、通过const int 枚举事件名字
///  2、注册事件参数是枚举名字、传递的方法
///  3、添加监听事件参数名字、传递的方法    （需要返回自己移除侦听事件的因为会导致隐藏BUG）
///  4、触发事件参数枚举的名字、传递的参数
/// </summary>
public class EventMgr : Singleton<EventMgr>
{
    /// <summary>
    /// Actions are consumed from index 0, so they run in the order they were appended.
    /// </summary>
    List<Action> AsyncThreadAction = new List<Action>();

    /// <summary>
    /// 刷新事件
    /// </summary>
    /// <param name="nMaxAction"></param>
    public void UpdateAction(int nMaxAction = -1)
    {
        // With nMaxAction at -1 the loop runs until the list is empty; otherwise the
        // post-increment caps the number of runs. For example, nMaxAction 2 with five queued: 0<2
        // and 1<2 run two actions, then 2<2 stops, leaving three. An nMaxAction of 0 runs none.
        int actionCount = 0;
        while (nMaxAction == -1 || (actionCount++) < nMaxAction)
        {
            if (!UpdateAction())
            {
                break;
            }
        }
    }

    /// <summary>
    /// 刷新Action事件
    /// </summary>
    /// <returns></returns>
    bool UpdateAction()
    {
        // An empty list returns false, which ends the caller's loop.
        if (AsyncThreadAction.Count <= 0)
        {
            return false;
        }

        if (AsyncThreadAction[0] != null)
        {
            // The action is invoked before it is removed. If it throws, it stays at the front of
            // the list.
            AsyncThreadAction[0]();
            AsyncThreadAction.Remove(AsyncThreadAction[0]);
        }

        // Reports whether anything remains, so the caller stops without one extra empty pass.
        if (AsyncThreadAction.Count <= 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Holds one entry per code. The entry's concrete type is set by the first registration for
    /// that code and stays until Clear.
    /// </summary>
    Dictionary<int, IEventInfo> eventDic = new Dictionary<int, IEventInfo>();

    /// <summary>
    /// 添加事件监听
    /// </summary>
    public void AddEventListener<T1, T2, T3>(int constcode, Action<T1, T2, T3> action)
    {
        // The first listener for a code creates the entry, and later ones are combined into its
        // multicast delegate. Type arguments must match those of the first registration, because
        // the stored entry is cast to that exact shape.
        if (eventDic.TryGetValue(constcode, out IEventInfo iEventInfo))
        {
            (iEventInfo as EventInfo<T1, T2, T3>).actions += action;
        }
        else
        {
            eventDic.Add(constcode, new EventInfo<T1, T2, T3>(action));
        }
    }

    public void AddEventListener<T1, T2>(int constcode, Action<T1, T2> action)
    {
        if (eventDic.TryGetValue(constcode, out IEventInfo iEventInfo))
        {
            (iEventInfo as EventInfo<T1, T2>).actions += action;
        }
        else
        {
            eventDic.Add(constcode, new EventInfo<T1, T2>(action));
        }
    }
    public void AddEventListener<T>(int constcode, Action<T> action)
    {
        if (eventDic.TryGetValue(constcode, out IEventInfo iEventInfo))
        {
            (iEventInfo as EventInfo<T>).actions += action;
        }
        else
        {
            eventDic.Add(constcode, new EventInfo<T>(action));
        }
    }
    public void AddEventListener(int constcode, Action action)
    {
        if (eventDic.TryGetValue(constcode, out IEventInfo iEventInfo))
        {
            (iEventInfo as EventInfo).actions += action;
        }
        else
        {
            eventDic.Add(constcode, new EventInfo(action));
        }
    }
    /// <summary>
    /// 触发事件
    /// </summary>
    public void EventTrigger<T1, T2, T3>(int constcode, T1 t1, T2 t2, T3 t3)
    {
        // Codes with no entry are ignored. The ?. skips invocation when every listener has been
        // removed and the delegate has become null. Listeners run in the order they were added.
        if (eventDic.TryGetValue(constcode, out IEventInfo iEventInfo))
        {
            ((iEventInfo as EventInfo<T1, T2, T3>).actions)?.Invoke(t1, t2, t3);
        }
    }
    public void EventTrigger<T1, T2>(int constcode, T1 t1, T2 t2)
    {
        if (eventDic.TryGetValue(constcode, out IEventInfo iEventInfo))
        {
            ((iEventInfo as EventInfo<T1, T2>).actions)?.Invoke(t1, t2);
        }
    }
    public void EventTrigger<T>(int constcode, T info)
    {
        if (eventDic.TryGetValue(constcode, out IEventInfo info1))
        {
            ((info1 as EventInfo<T>).actions)?.Invoke(info);
        }
    }
    public void EventTrigger(int constcode)
    {
        if (eventDic.TryGetValue(constcode, out IEventInfo iEventInfo))
        {
            (iEventInfo as EventInfo).actions?.Invoke();
        }
    }

    /// <summary>
    /// 移除事件监听
    /// </summary>
    /// <param name="constcode"></param>
    /// <param name="action"></param>
    public void RemoveEventListener<T1, T2, T3>(int constcode, Action<T1, T2, T3> action)
    {
        // Subtraction removes the last matching occurrence of the same delegate. A different
        // lambda with an identical body does not match, so nothing is removed. The entry stays in
        // eventDic even when its delegate becomes null.
        if (eventDic.TryGetValue(constcode, out IEventInfo iEventInfo))
        {
            (iEventInfo as EventInfo<T1, T2, T3>).actions -= action;
        }
    }
    public void RemoveEventListener<T1, T2>(int constcode, Action<T1, T2> action)
    {
        if (eventDic.TryGetValue(constcode, out IEventInfo iEventInfo))
        {
            (iEventInfo as EventInfo<T1, T2>).actions -= action;
        }
    }
    public void RemoveEventListener<T>(int constcode, Action<T> action)
    {
        if (eventDic.TryGetValue(constcode, out IEventInfo iEventInfo))
        {
            (iEventInfo as EventInfo<T>).actions -= action;
        }
    }
    public void RemoveEventListener(int constcode, Action action)
    {
        if (eventDic.TryGetValue(constcode, out IEventInfo iEventInfo))
        {
            (iEventInfo as EventInfo).actions -= action;
        }
    }

    /// <summary>
    /// Drops every code and listener at once. The pending action list is left untouched.
    /// </summary>
    public void Clear()
    {
        eventDic.Clear();
    }

    /// <summary>
    /// Lever experiment event ids; TDRotation listens on 6005 and raises 6006 as bare numbers.
    /// </summary>
    public static class EventType
    {
        /// <summary>
        /// These values serve as eventDic keys, so two events sharing a number would share one
        /// entry and one delegate shape.
        /// </summary>
        public const int GAMEADJUSTBALANCE = 6005;
        public const int GAMEROTATION = 6006;
        public const int GAMCLOCFAIL = 6007;
    }
}
