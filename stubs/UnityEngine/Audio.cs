// Stand-in for UnityEngine.AudioSource. No sound is made; the playback state is real: Play starts
// the clip from its current time (Pause keeps the place, Stop rewinds; Play on a source that is
// already playing restarts it), time advances with the frames while playing (audio runs in real
// time, unaffected by Time.timeScale) and playback stops at the end of the clip unless it loops.
// A disabled source does not play; disabling or deactivating it stops it, and enabling it plays
// the clip when playOnAwake is set.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        static readonly List<AudioSource> s_All = new List<AudioSource>();

        AudioClip m_Clip;
        [NonSerialized] float m_Time;
        [NonSerialized] bool m_Playing, m_Paused, m_WasLive;

        public AudioSource()
        {
            s_All.Add(this);
            Engine.AddSystem(StepAll);
        }

        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;

        public AudioClip clip
        {
            get => m_Clip;
            set
            {
                if (ReferenceEquals(m_Clip, value)) return;
                m_Clip = value;
                Halt();
            }
        }

        public bool isPlaying => m_Playing && !m_Paused;

        public float time
        {
            get => m_Time;
            set => m_Time = m_Clip == null ? 0 : Mathf.Clamp(value, 0, m_Clip.length);
        }

        bool Live => !m_Destroyed && m_GameObject != null && isActiveAndEnabled;

        public void Play()
        {
            m_WasLive = Live;
            if (!m_WasLive)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            if (m_Clip == null) return;
            if (isPlaying) m_Time = 0;
            m_Playing = true;
            m_Paused = false;
        }

        public void Pause()
        {
            m_WasLive = Live;
            if (m_Playing) m_Paused = true;
        }

        public void Stop()
        {
            m_WasLive = Live;
            Halt();
        }

        void Halt()
        {
            m_Playing = m_Paused = false;
            m_Time = 0;
        }

        static void StepAll()
        {
            s_All.RemoveAll(a => a.m_Destroyed);
            foreach (AudioSource a in s_All.ToList())
            {
                bool live = a.Live;
                if (live != a.m_WasLive)
                {
                    a.m_WasLive = live;
                    if (!live) a.Halt();
                    else if (a.playOnAwake && a.m_Clip != null) a.Play();
                    continue;
                }
                if (!live || !a.isPlaying) continue;
                float length = a.m_Clip.length;
                a.m_Time += Time.unscaledDeltaTime * a.pitch;
                if (a.m_Time < length) continue;
                if (a.loop && length > 0) a.m_Time %= length;
                else a.Halt();
            }
        }
    }
}
