// Stand-in for Unity's engine (UnityEngine), written for this project: particle systems, legacy
// animation and colliders as plain holders of what is set on them (nothing is simulated).
using System;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant)
            {
                this.constant = constant;
            }

            public float constant { get; set; }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        public struct MainModule
        {
            private readonly ParticleSystem m_ps;

            internal MainModule(ParticleSystem ps)
            {
                m_ps = ps;
            }

            public float duration => m_ps.duration;
            public bool loop { get { return m_ps.loop; } set { m_ps.loop = value; } }
            public bool playOnAwake { get { return m_ps.playOnAwake; } set { m_ps.playOnAwake = value; } }
            public MinMaxCurve startLifetime { get { return m_ps.startLifetime; } set { m_ps.startLifetime = value.constant; } }
            public MinMaxCurve startSpeed { get { return m_ps.startSpeed; } set { m_ps.startSpeed = value.constant; } }
            public MinMaxCurve startSize { get { return m_ps.startSize; } set { m_ps.startSize = value.constant; } }
            public Color startColor { get { return m_ps.startColor; } set { m_ps.startColor = value; } }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem m_ps;

            internal EmissionModule(ParticleSystem ps)
            {
                m_ps = ps;
            }

            public bool enabled { get { return m_ps.enableEmission; } set { m_ps.enableEmission = value; } }
            public MinMaxCurve rateOverTime { get { return m_ps.emissionRate; } set { m_ps.emissionRate = value.constant; } }
        }

        private bool? m_playing;
        private float m_playStart;

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public float duration { get; internal set; } = 5f;
        public bool loop { get; set; } = true;
        public bool playOnAwake { get; set; } = true;
        public bool enableEmission { get; set; } = true;
        public float emissionRate { get; set; } = 10f;
        public float startLifetime { get; set; } = 5f;
        public float startSpeed { get; set; } = 5f;
        public float startSize { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;

        /// <summary>Particles given to Emit since the last Clear (the stand-in does not age them).</summary>
        public int particleCount { get; private set; }

        // Playing from the start if playOnAwake; a loop until stopped, otherwise for its duration
        // and the particles' lifetime.
        public bool isPlaying
        {
            get
            {
                bool playing = m_playing ?? (playOnAwake && gameObject.activeInHierarchy);
                return playing && (loop || Time.time - m_playStart < duration + startLifetime);
            }
        }

        public bool isStopped => !isPlaying;
        public bool isEmitting => isPlaying && enableEmission;

        private ParticleSystem[] Targets(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Targets(withChildren))
            {
                ps.m_playStart = ps.isPlaying ? ps.m_playStart : Time.time;
                ps.m_playing = true;
            }
        }

        public void Stop(bool withChildren = true) => Array.ForEach(Targets(withChildren), ps => ps.m_playing = false);
        public void Clear(bool withChildren = true) => Array.ForEach(Targets(withChildren), ps => ps.particleCount = 0);
        public void Emit(int count) => particleCount += count;
        public bool IsAlive(bool withChildren = true) => Array.Exists(Targets(withChildren), ps => ps.isPlaying || ps.particleCount > 0);
    }

    public sealed class AnimationClip : Object
    {
        // Unity works it out from the clip's curves; a host sets it with EngineHost.SetField(clip, "m_length", seconds).
        internal float m_length = 0f;

        public float length => m_length;
        public WrapMode wrapMode { get; set; }
    }

    // Plays one clip at a time; a clip that does not loop plays for its length.
    public sealed class Animation : Behaviour
    {
        private AnimationClip m_playing;
        private float m_start;

        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }

        public bool isPlaying
        {
            get
            {
                if (m_playing == null)
                {
                    return false;
                }
                WrapMode mode = m_playing.wrapMode != WrapMode.Default ? m_playing.wrapMode : wrapMode;
                return mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever || Time.time - m_start < m_playing.length;
            }
        }

        public bool Play() => Play(clip);
        public bool Play(string animation) => clip != null && clip.name == animation && Play(clip);
        public bool IsPlaying(string name) => isPlaying && m_playing.name == name;
        public void Stop() => m_playing = null;
        public void Stop(string name) => m_playing = IsPlaying(name) ? null : m_playing;

        private bool Play(AnimationClip c)
        {
            if (c == null || !isActiveAndEnabled)
            {
                return false;
            }
            m_playing = c;
            m_start = Time.time;
            return true;
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
    }
}
