// Stand-in for ZFBrowser's promise (IPromise<T>), as the code uses it: Then(onResolved) runs the
// handler once the value is there and passes the value on; Done ends the chain, logging an
// exception that nothing handled.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ZenFulcrum.EmbeddedBrowser
{
    public interface IPromise<PromisedT>
    {
        IPromise<PromisedT> Then(Action<PromisedT> onResolved);
        void Done();
    }

    internal sealed class Promise<T> : IPromise<T>
    {
        enum State { Pending, Resolved, Rejected }

        State m_State;
        T m_Value;
        Exception m_Error;
        readonly List<Action> m_Waiting = new List<Action>();

        public void Resolve(T value)
        {
            if (m_State != State.Pending) throw new InvalidOperationException("the promise is already settled");
            m_Value = value;
            m_State = State.Resolved;
            Flush();
        }

        public void Reject(Exception error)
        {
            if (m_State != State.Pending) throw new InvalidOperationException("the promise is already settled");
            m_Error = error;
            m_State = State.Rejected;
            Flush();
        }

        void Flush()
        {
            var waiting = new List<Action>(m_Waiting);
            m_Waiting.Clear();
            foreach (Action a in waiting) a();
        }

        void OnSettled(Action a)
        {
            if (m_State == State.Pending) m_Waiting.Add(a);
            else a();
        }

        public IPromise<T> Then(Action<T> onResolved)
        {
            var next = new Promise<T>();
            OnSettled(() =>
            {
                if (m_State == State.Rejected)
                {
                    next.Reject(m_Error);
                    return;
                }
                try { onResolved?.Invoke(m_Value); }
                catch (Exception e)
                {
                    next.Reject(e);
                    return;
                }
                next.Resolve(m_Value);
            });
            return next;
        }

        public void Done() => OnSettled(() =>
        {
            if (m_State == State.Rejected) Debug.LogException(m_Error);
        });
    }
}
