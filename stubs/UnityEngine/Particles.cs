// Stand-in for the Unity engine's API: ParticleSystem and its renderer. They keep their settings and count what they
// emit; no particles move and none are drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear,
        StopEmitting
    }

    public enum ParticleSystemTriggerEventType
    {
        Inside,
        Outside,
        Enter,
        Exit
    }

    public enum ParticleSystemSimulationSpace
    {
        Local,
        World,
        Custom
    }

    public enum ParticleSystemRenderMode
    {
        Billboard,
        Stretch,
        HorizontalBillboard,
        VerticalBillboard,
        Mesh,
        None
    }

    public sealed class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public float remainingLifetime { get; set; }
            public float startLifetime { get; set; }
            public float startSize { get; set; }
            public Vector3 startSize3D { get; set; }
            public Color32 startColor { get; set; }
            public Vector3 rotation3D { get; set; }
            public float rotation { get; set; }
            public uint randomSeed { get; set; }
        }

        public struct EmitParams
        {
            private bool _PositionSet;
            private Vector3 _Position;

            public Vector3 position
            {
                get => _Position;
                set
                {
                    _Position = value;
                    _PositionSet = true;
                }
            }

            public Vector3 velocity { get; set; }
            public float startLifetime { get; set; }
            public float startSize { get; set; }
            public Vector3 startSize3D { get; set; }
            public Color32 startColor { get; set; }
            public Vector3 rotation3D { get; set; }
            public float rotation { get; set; }
            public Vector3 angularVelocity3D { get; set; }
            public uint randomSeed { get; set; }
            public bool applyShapeToPosition { get; set; }

            public void ResetPosition() => _PositionSet = false;
        }

        public struct MainModule
        {
            private readonly ParticleSystem _System;

            internal MainModule(ParticleSystem system)
            {
                _System = system;
            }

            public float duration { get => _System.m_Duration; set => _System.m_Duration = value; }
            public bool loop { get => _System.m_Looping; set => _System.m_Looping = value; }
            public float simulationSpeed { get => _System.m_SimulationSpeed; set => _System.m_SimulationSpeed = value; }
            public ParticleSystemSimulationSpace simulationSpace { get => _System.m_SimulationSpace; set => _System.m_SimulationSpace = value; }
            public int maxParticles { get => _System.m_MaxParticles; set => _System.m_MaxParticles = value; }
            public bool playOnAwake { get => _System.m_PlayOnAwake; set => _System.m_PlayOnAwake = value; }
            public MinMaxCurve startLifetime { get => _System.m_StartLifetime; set => _System.m_StartLifetime = value; }
            public MinMaxCurve startSpeed { get => _System.m_StartSpeed; set => _System.m_StartSpeed = value; }
            public MinMaxCurve startSize { get => _System.m_StartSize; set => _System.m_StartSize = value; }
            public MinMaxGradient startColor { get => _System.m_StartColor; set => _System.m_StartColor = value; }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem _System;

            internal EmissionModule(ParticleSystem system)
            {
                _System = system;
            }

            public bool enabled { get => _System.m_EmissionEnabled; set => _System.m_EmissionEnabled = value; }
            public MinMaxCurve rateOverTime { get => _System.m_RateOverTime; set => _System.m_RateOverTime = value; }
        }

        public struct TriggerModule
        {
            private readonly ParticleSystem _System;

            internal TriggerModule(ParticleSystem system)
            {
                _System = system;
            }

            public bool enabled { get => _System.m_TriggerEnabled; set => _System.m_TriggerEnabled = value; }

            public void SetCollider(int index, Component collider)
            {
                while (_System._TriggerColliders.Count <= index)
                    _System._TriggerColliders.Add(null);
                _System._TriggerColliders[index] = collider;
            }

            public Component GetCollider(int index) => index < _System._TriggerColliders.Count ? _System._TriggerColliders[index] : null;
        }

        [Serializable]
        public struct MinMaxCurve
        {
            public float constant;
            public float constantMin;
            public float constantMax;

            public MinMaxCurve(float constant)
            {
                this.constant = constant;
                constantMin = constant;
                constantMax = constant;
            }

            public MinMaxCurve(float min, float max)
            {
                constant = max;
                constantMin = min;
                constantMax = max;
            }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        [Serializable]
        public struct MinMaxGradient
        {
            public Color color;

            public MinMaxGradient(Color color)
            {
                this.color = color;
            }

            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }

        [SerializeField] private float m_Duration = 5f;
        [SerializeField] private bool m_Looping = true;
        [SerializeField] private bool m_PlayOnAwake = true;
        [SerializeField] private float m_SimulationSpeed = 1f;
        [SerializeField] private ParticleSystemSimulationSpace m_SimulationSpace;
        [SerializeField] private int m_MaxParticles = 1000;
        [SerializeField] private MinMaxCurve m_StartLifetime = new MinMaxCurve(5f);
        [SerializeField] private MinMaxCurve m_StartSpeed = new MinMaxCurve(5f);
        [SerializeField] private MinMaxCurve m_StartSize = new MinMaxCurve(1f);
        [SerializeField] private MinMaxGradient m_StartColor = new MinMaxGradient(Color.white);
        [SerializeField] private bool m_EmissionEnabled = true;
        [SerializeField] private MinMaxCurve m_RateOverTime = new MinMaxCurve(10f);
        [SerializeField] private bool m_TriggerEnabled;
        [NonSerialized] private readonly List<Component> _TriggerColliders = new List<Component>();
        [NonSerialized] private bool _Playing;
        [NonSerialized] private bool _Paused;
        [NonSerialized] private float _PlayStart;
        [NonSerialized] private readonly List<Particle> _Particles = new List<Particle>();

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public TriggerModule trigger => new TriggerModule(this);
        public bool isPlaying => _Playing && !_Paused;
        public bool isPaused => _Paused;
        public bool isStopped => !_Playing;
        public bool isEmitting => _Playing && !_Paused;
        public int particleCount => _Particles.Count;
        public float time => _Playing ? Time.time - _PlayStart : 0f;
        public float duration => m_Duration;
        public bool loop { get => m_Looping; set => m_Looping = value; }
        public bool playOnAwake { get => m_PlayOnAwake; set => m_PlayOnAwake = value; }
        public float startLifetime { get => m_StartLifetime.constant; set => m_StartLifetime = value; }
        public float startSpeed { get => m_StartSpeed.constant; set => m_StartSpeed = value; }
        public float startSize { get => m_StartSize.constant; set => m_StartSize = value; }
        public Color startColor { get => m_StartColor.color; set => m_StartColor = value; }
        public float playbackSpeed { get => m_SimulationSpeed; set => m_SimulationSpeed = value; }

        IEnumerable<ParticleSystem> Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };

        public void Play() => Play(true);

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                if (!ps._Playing)
                    ps._PlayStart = Time.time;
                ps._Playing = true;
                ps._Paused = false;
            }
        }

        public void Pause() => Pause(true);

        public void Pause(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
                ps._Paused = ps._Playing;
        }

        public void Stop() => Stop(true, ParticleSystemStopBehavior.StopEmitting);

        public void Stop(bool withChildren) => Stop(withChildren, ParticleSystemStopBehavior.StopEmitting);

        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps._Playing = false;
                ps._Paused = false;
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear)
                    ps._Particles.Clear();
            }
        }

        public void Clear() => Clear(true);

        public void Clear(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
                ps._Particles.Clear();
        }

        public void Simulate(float t)
        {
        }

        public void Simulate(float t, bool withChildren, bool restart)
        {
        }

        // Without a simulation, a system is alive while it plays (a looping one until stopped, else for its duration).
        public bool IsAlive() => IsAlive(true);

        public bool IsAlive(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
                if (ps._Playing && (ps.m_Looping || Time.time - ps._PlayStart < ps.m_Duration))
                    return true;
            return false;
        }

        public void Emit(int count)
        {
            for (int i = 0; i < count; i++)
                AddParticle(new Particle { position = transform.position, startLifetime = m_StartLifetime.constant, remainingLifetime = m_StartLifetime.constant, startSize = m_StartSize.constant });
        }

        public void Emit(EmitParams emitParams, int count)
        {
            for (int i = 0; i < count; i++)
            {
                AddParticle(new Particle
                {
                    position = emitParams.position,
                    velocity = emitParams.velocity,
                    startLifetime = emitParams.startLifetime,
                    remainingLifetime = emitParams.startLifetime,
                    startSize = emitParams.startSize,
                    startSize3D = emitParams.startSize3D,
                    startColor = emitParams.startColor,
                    rotation3D = emitParams.rotation3D,
                    rotation = emitParams.rotation,
                    randomSeed = emitParams.randomSeed
                });
            }
        }

        void AddParticle(Particle p)
        {
            if (_Particles.Count < m_MaxParticles)
                _Particles.Add(p);
        }

        public int GetParticles(Particle[] particles)
        {
            int count = Math.Min(particles.Length, _Particles.Count);
            _Particles.CopyTo(0, particles, 0, count);
            return count;
        }

        public void SetParticles(Particle[] particles, int size)
        {
            _Particles.Clear();
            for (int i = 0; i < size && i < particles.Length; i++)
                _Particles.Add(particles[i]);
        }

        // No collider triggers here: no particle is ever inside, entering or leaving one.
        public int GetTriggerParticles(ParticleSystemTriggerEventType type, List<Particle> particles)
        {
            particles.Clear();
            return 0;
        }

        public void SetTriggerParticles(ParticleSystemTriggerEventType type, List<Particle> particles)
        {
        }
    }

    public sealed class ParticleSystemRenderer : Renderer
    {
        [SerializeField] private ParticleSystemRenderMode m_RenderMode;
        [SerializeField] private Mesh m_Mesh;

        public ParticleSystemRenderMode renderMode { get => m_RenderMode; set => m_RenderMode = value; }
        public Mesh mesh { get => m_Mesh; set => m_Mesh = value; }
        public float maxParticleSize { get; set; } = 0.5f;
    }
}
