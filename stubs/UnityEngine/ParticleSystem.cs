// Stand-in for UnityEngine.ParticleSystem: nothing is emitted or drawn; the main module keeps its
// start size and speed (as the engine's defaults until set), and Play marks the system and its
// child systems as playing.
using System;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        MinMaxCurve m_StartSize = new MinMaxCurve(1f, 1f);
        MinMaxCurve m_StartSpeed = new MinMaxCurve(5f, 5f);
        [NonSerialized] bool m_Playing;

        public MainModule main => new MainModule(this);
        public bool isPlaying => m_Playing;

        public void Play()
        {
            foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) p.m_Playing = true;
        }

        public struct MainModule
        {
            readonly ParticleSystem m_System;
            internal MainModule(ParticleSystem system) { m_System = system; }
            public MinMaxCurve startSize { get => m_System.m_StartSize; set => m_System.m_StartSize = value; }
            public MinMaxCurve startSpeed { get => m_System.m_StartSpeed; set => m_System.m_StartSpeed = value; }
        }

        public struct MinMaxCurve
        {
            public MinMaxCurve(float min, float max)
            {
                constantMin = min;
                constantMax = max;
            }

            public float constantMin { get; set; }
            public float constantMax { get; set; }
        }
    }
}
