// Stand-ins for the legacy Animation component, its AnimationState, and the Animator. No pose is
// computed; what the game reads is real: a playing state's time advances each frame by
// Time.deltaTime * speed (backwards for a negative speed); at the end a Once clip stops and
// rewinds to 0, a Loop (or PingPong) clip plays on with time counting up, ClampForever holds at the
// end. The clips are the serialized list `clips` plus `clip`; a clip name the object has no clip
// for gets a blank placeholder clip of that name (1 s long) on first use, as missing art does
// everywhere here. `playAutomatically` plays `clip` when the object becomes active and enabled.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public sealed class AnimationState
    {
        internal AnimationState(AnimationClip clip)
        {
            this.clip = clip;
            name = clip.name;
            wrapMode = clip.wrapMode;
        }

        public AnimationClip clip { get; }
        public string name { get; set; }
        public bool enabled { get; set; }
        public float time { get; set; }
        public float speed { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }
        public float length => clip.length;

        public float normalizedTime
        {
            get => length > 0 ? time / length : 0f;
            set => time = value * length;
        }

        internal void Stop()
        {
            enabled = false;
            time = 0;
        }

        internal void Advance(float dt)
        {
            if (dt == 0) return;
            time += dt;
            switch (wrapMode)
            {
                case WrapMode.Loop:
                case WrapMode.PingPong:
                    break;
                case WrapMode.ClampForever:
                    time = Mathf.Clamp(time, 0, length);
                    break;
                default:
                    if (dt > 0 ? time >= length : time <= 0) Stop();
                    break;
            }
        }
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        static readonly List<Animation> s_All = new List<Animation>();

        public List<AnimationClip> clips = new List<AnimationClip>();
        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;

        readonly Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();
        [NonSerialized] bool m_WasLive;

        public Animation()
        {
            s_All.Add(this);
            Engine.AddSystem(StepAll);
        }

        bool Live => !m_Destroyed && m_GameObject != null && isActiveAndEnabled;

        // States for every clip the object holds; `clip` counts as one of them.
        void EnsureStates()
        {
            if (clip != null && !clips.Contains(clip)) clips.Add(clip);
            foreach (AnimationClip c in clips)
                if (c != null && c.name != null && !m_States.ContainsKey(c.name)) m_States[c.name] = new AnimationState(c);
        }

        AnimationState Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            EnsureStates();
            return m_States.TryGetValue(name, out AnimationState s) ? s : null;
        }

        public AnimationState this[string name]
        {
            get
            {
                AnimationState s = Find(name);
                if (s != null || string.IsNullOrEmpty(name)) return s;
                clips.Add(new AnimationClip { name = name });
                return Find(name);
            }
        }

        public AnimationClip GetClip(string name) => this[name]?.clip;

        public bool isPlaying => m_States.Values.Any(s => s.enabled);

        public bool IsPlaying(string name) => Find(name)?.enabled ?? false;

        public bool Play() => clip != null && Play(clip.name);

        /// <summary>Plays the named clip and stops the others; a clip already playing is not rewound.</summary>
        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            if (state == null) return false;
            m_WasLive = Live;
            foreach (AnimationState s in m_States.Values)
                if (s != state && s.enabled) s.Stop();
            state.enabled = true;
            return true;
        }

        public void CrossFade(string animation) => Play(animation);

        public void Stop()
        {
            m_WasLive = Live;
            foreach (AnimationState s in m_States.Values) s.Stop();
        }

        public void Stop(string name)
        {
            m_WasLive = Live;
            Find(name)?.Stop();
        }

        public void Sample() { }

        public IEnumerator GetEnumerator()
        {
            EnsureStates();
            return clips.Where(c => c != null && c.name != null).Select(c => m_States[c.name]).Distinct().ToList().GetEnumerator();
        }

        static void StepAll()
        {
            s_All.RemoveAll(a => a.m_Destroyed);
            foreach (Animation a in s_All.ToList())
            {
                bool live = a.Live;
                if (live && !a.m_WasLive && a.playAutomatically && a.clip != null) a.Play();
                a.m_WasLive = live;
                if (!live) continue;
                foreach (AnimationState s in a.m_States.Values.ToList())
                    if (s.enabled) s.Advance(Time.deltaTime * s.speed);
            }
        }
    }

    public class Animator : Behaviour
    {
        public float speed { get; set; } = 1f;
    }
}
