// Stand-in for DOTween's tweens (DG.Tweening): a tween moves a value from its start (read when it
// first plays) to its end over its duration in the player loop's time (Time.deltaTime), shaped by
// its ease, for its loops (Restart or Yoyo; -1 repeats forever). It plays on creation unless
// paused; it can be played backwards to its start (raising onRewind there). On reaching the end
// the value is exactly the end value (the start, after an even number of Yoyo loops), onComplete
// is raised, and the tween is killed unless SetAutoKill(false). A tween whose target was destroyed
// is killed. Ease.Flash runs as Linear here.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening.Core;
using StandIn;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Unset, Linear, InOutSine, OutQuad, InOutQuad, OutCubic, OutExpo, OutBack, Flash }

    public enum LoopType { Restart, Yoyo }

    public enum RotateMode { Fast }

    public abstract class Tween
    {
        public TweenCallback onComplete;
        public TweenCallback onRewind;

        internal object m_Id;
        internal object m_Target;
        internal float m_Duration;
        internal Ease m_Ease = Ease.OutQuad;
        internal int m_Loops = 1;
        internal LoopType m_LoopType;
        internal bool m_AutoKill = true;
        internal bool m_Active = true, m_Playing = true, m_Backwards, m_Started, m_Complete;
        float m_Position;
        int m_Loop;

        internal Tween(object target, float duration)
        {
            m_Target = target;
            m_Duration = Mathf.Max(0, duration);
            TweenManager.Add(this);
        }

        /// <summary>Reads the start value.</summary>
        internal abstract void Startup();

        /// <summary>Sets the value at the eased fraction (0 = start, 1 = end).</summary>
        internal abstract void Apply(float eased);

        void EnsureStarted()
        {
            if (m_Started) return;
            m_Started = true;
            Startup();
        }

        void Render(int loop, float t)
        {
            if (m_LoopType == LoopType.Yoyo && loop % 2 == 1) t = 1 - t;
            Apply(t >= 1 ? 1 : t <= 0 ? 0 : Easing.Evaluate(m_Ease, t));
        }

        static void Fire(TweenCallback cb)
        {
            if (cb != null) Engine.Guard(() => cb());
        }

        internal void Advance(float dt)
        {
            EnsureStarted();
            if (m_Backwards)
            {
                m_Position -= dt;
                while (m_Position < 0)
                {
                    if (m_Loop == 0)
                    {
                        m_Position = 0;
                        Render(0, 0);
                        m_Playing = false;
                        Fire(onRewind);
                        return;
                    }
                    m_Loop--;
                    m_Position += m_Duration;
                    if (m_Duration <= 0) m_Loop = 0;
                }
            }
            else
            {
                m_Position += dt;
                while (m_Position >= m_Duration)
                {
                    if (m_Loops >= 0 && m_Loop + 1 >= m_Loops)
                    {
                        Finish();
                        return;
                    }
                    m_Loop++;
                    m_Position -= m_Duration;
                    if (m_Duration <= 0) break;
                }
            }
            Render(m_Loop, m_Duration > 0 ? m_Position / m_Duration : 1);
        }

        void Finish()
        {
            m_Loop = Math.Max(0, m_Loops - 1);
            m_Position = m_Duration;
            Render(m_Loop, 1);
            m_Complete = true;
            m_Playing = false;
            Fire(onComplete);
            if (m_AutoKill) Kill();
        }

        internal void Kill()
        {
            m_Active = false;
            m_Playing = false;
            TweenManager.Remove(this);
        }

        internal void Complete()
        {
            if (!m_Active || m_Complete || m_Loops < 0) return;
            EnsureStarted();
            m_Backwards = false;
            Finish();
        }

        internal void PlayForward()
        {
            m_Backwards = false;
            if (!m_Complete) m_Playing = true;
        }

        internal void PlayBackwards()
        {
            m_Backwards = true;
            if (m_Position <= 0 && m_Loop == 0) return;
            m_Complete = false;
            m_Playing = true;
        }

        internal void Restart()
        {
            EnsureStarted();
            m_Position = 0;
            m_Loop = 0;
            m_Backwards = false;
            m_Complete = false;
            Render(0, 0);
            m_Playing = true;
        }
    }

    public abstract class Tweener : Tween
    {
        internal Tweener(object target, float duration) : base(target, duration) { }
    }

    /// <summary>A tween of one value through a getter and a setter.</summary>
    sealed class ValueTweener<T> : Tweener
    {
        readonly DOGetter<T> m_Getter;
        readonly DOSetter<T> m_Setter;
        readonly Func<T, T, float, T> m_Lerp;
        readonly T m_End;
        T m_Start;

        internal ValueTweener(object target, DOGetter<T> getter, DOSetter<T> setter, T end, float duration, Func<T, T, float, T> lerp)
            : base(target, duration)
        {
            m_Getter = getter;
            m_Setter = setter;
            m_End = end;
            m_Lerp = lerp;
        }

        internal override void Startup() => m_Start = m_Getter();

        internal override void Apply(float eased) => m_Setter(eased >= 1 ? m_End : eased <= 0 ? m_Start : m_Lerp(m_Start, m_End, eased));
    }

    /// <summary>Shakes a position around its start, vibrato times a second, fading out if asked; it ends at the start.</summary>
    sealed class ShakeTweener : Tweener
    {
        readonly Transform m_Transform;
        readonly Vector3 m_Strength;
        readonly int m_Vibrato;
        readonly bool m_FadeOut;
        readonly int m_Seed = Environment.TickCount;
        Vector3 m_Start;

        internal ShakeTweener(Transform t, float duration, Vector3 strength, int vibrato, bool fadeOut) : base(t, duration)
        {
            m_Transform = t;
            m_Strength = strength;
            m_Vibrato = Math.Max(1, vibrato);
            m_FadeOut = fadeOut;
            m_Ease = Ease.Linear;
        }

        internal override void Startup() => m_Start = m_Transform.localPosition;

        internal override void Apply(float eased)
        {
            if (eased >= 1 || eased <= 0)
            {
                m_Transform.localPosition = m_Start;
                return;
            }
            var rnd = new System.Random(m_Seed + (int)(eased * m_Duration * m_Vibrato));
            float f = m_FadeOut ? 1 - eased : 1;
            Vector3 offset = new Vector3(m_Strength.x * (float)(rnd.NextDouble() * 2 - 1), m_Strength.y * (float)(rnd.NextDouble() * 2 - 1),
                m_Strength.z * (float)(rnd.NextDouble() * 2 - 1));
            m_Transform.localPosition = m_Start + offset * f;
        }
    }

    static class Easing
    {
        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                case Ease.Flash:
                    return t;
                case Ease.InOutSine:
                    return -(Mathf.Cos(Mathf.PI * t) - 1) / 2;
                case Ease.InOutQuad:
                    return t < 0.5f ? 2 * t * t : 1 - (-2 * t + 2) * (-2 * t + 2) / 2;
                case Ease.OutCubic:
                    return 1 - (1 - t) * (1 - t) * (1 - t);
                case Ease.OutExpo:
                    return 1 - Mathf.Pow(2, -10 * t);
                case Ease.OutBack:
                    const float c1 = 1.70158f;
                    float u = t - 1;
                    return 1 + (c1 + 1) * u * u * u + c1 * u * u;
                default:
                    return 1 - (1 - t) * (1 - t);
            }
        }
    }

    /// <summary>The running tweens, advanced once a frame by a player-loop system.</summary>
    static class TweenManager
    {
        static readonly List<Tween> s_Tweens = new List<Tween>();
        static int s_LastFrame;

        internal static void Add(Tween t)
        {
            Engine.AddSystem(Update); // added once: the loop keeps one of each system
            s_Tweens.Add(t);
        }

        internal static void Remove(Tween t) => s_Tweens.Remove(t);

        internal static IEnumerable<Tween> All => s_Tweens.ToList();

        static bool TargetGone(Tween t) => t.m_Target is Object o && o == null;

        static void Update()
        {
            // The loop's Reset starts a fresh scene at frame zero: the old scene's tweens go with it.
            if (Time.frameCount < s_LastFrame) s_Tweens.Clear();
            s_LastFrame = Time.frameCount;
            float dt = Time.deltaTime;
            foreach (Tween t in s_Tweens.ToList())
            {
                if (!t.m_Active) continue;
                if (TargetGone(t)) t.Kill();
                else if (t.m_Playing) Engine.Guard(() => t.Advance(dt));
            }
        }
    }
}
