// Stand-in for the Unity engine's API: ParticleSystem and its renderer. They keep their settings and the particles
// emitted into them; no particle moves and none is drawn.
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
        Exit
    }

    public sealed class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public float remainingLifetime { get; set; }
        }

        public struct EmitParams
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public float startLifetime { get; set; }
        }

        public struct MainModule
        {
            private readonly ParticleSystem _System;

            internal MainModule(ParticleSystem system)
            {
                _System = system;
            }

            public MinMaxCurve startSpeed { get => _System.m_StartSpeed; set => _System.m_StartSpeed = value; }
        }

        public struct TriggerModule
        {
            private readonly ParticleSystem _System;

            internal TriggerModule(ParticleSystem system)
            {
                _System = system;
            }

            public void SetCollider(int index, Component collider)
            {
                while (_System._TriggerColliders.Count <= index)
                    _System._TriggerColliders.Add(null);
                _System._TriggerColliders[index] = collider;
            }
        }

        [Serializable]
        public struct MinMaxCurve
        {
            public float constant;

            public MinMaxCurve(float constant)
            {
                this.constant = constant;
            }
        }

        [SerializeField] private float m_Duration = 5f;
        [SerializeField] private bool m_Looping = true;
        [SerializeField] private int m_MaxParticles = 1000;
        [SerializeField] private float m_StartLifetime = 5f;
        [SerializeField] private MinMaxCurve m_StartSpeed = new MinMaxCurve(5f);
        [NonSerialized] private readonly List<Component> _TriggerColliders = new List<Component>();
        [NonSerialized] private readonly List<Particle> _Particles = new List<Particle>();
        [NonSerialized] private bool _Playing;
        [NonSerialized] private float _PlayStart;

        public MainModule main => new MainModule(this);
        public TriggerModule trigger => new TriggerModule(this);

        IEnumerable<ParticleSystem> Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                if (!ps._Playing)
                    ps._PlayStart = Time.time;
                ps._Playing = true;
            }
        }

        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps._Playing = false;
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear)
                    ps._Particles.Clear();
            }
        }

        // Without a simulation, a system is alive while it plays (a looping one until stopped, else for its duration).
        public bool IsAlive(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
                if (ps._Playing && (ps.m_Looping || Time.time - ps._PlayStart < ps.m_Duration))
                    return true;
            return false;
        }

        /// <summary>
        /// Particles emitted here start with zero velocity at the transform's position, because
        /// startSpeed and the shape are not applied as Unity applies them, and their lifetime never
        /// runs down.
        /// </summary>
        public void Emit(int count)
        {
            for (int i = 0; i < count; i++)
                AddParticle(new Particle { position = transform.position, remainingLifetime = m_StartLifetime });
        }

        /// <summary>
        /// Each particle field comes straight from the parameters, so an unset startLifetime gives
        /// 0, while Unity fills unset fields from the system's own settings.
        /// </summary>
        public void Emit(EmitParams emitParams, int count)
        {
            for (int i = 0; i < count; i++)
                AddParticle(new Particle { position = emitParams.position, velocity = emitParams.velocity, remainingLifetime = emitParams.startLifetime });
        }

        void AddParticle(Particle p)
        {
            if (_Particles.Count < m_MaxParticles)
                _Particles.Add(p);
        }

        // No collider triggers here: no particle is ever inside, entering or leaving one.
        public int GetTriggerParticles(ParticleSystemTriggerEventType type, List<Particle> particles)
        {
            particles.Clear();
            return 0;
        }

        /// <summary>
        /// Changes made to the list are dropped here, whereas Unity writes them back to the
        /// system's particles.
        /// </summary>
        public void SetTriggerParticles(ParticleSystemTriggerEventType type, List<Particle> particles)
        {
        }
    }

    public sealed class ParticleSystemRenderer : Renderer
    {
    }
}
