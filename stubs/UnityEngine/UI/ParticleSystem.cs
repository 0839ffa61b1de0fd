// Stand-in for the Unity engine (UnityEngine): ParticleSystem holds its settings; the module structs write through to it. No particle is emitted.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Particle settings are kept as plain fields. Each module getter returns a new struct that
    /// reads and writes those fields, so a change made through one module is seen by every later
    /// one. This MinMaxCurve has no mode, curve or multiplier. Unity's also carries these and uses
    /// its mode to choose between constantMin and constantMax.
    /// </summary>
    public class ParticleSystem : Component
    {
        internal int mainMaxParticles = 1000;
        internal MinMaxCurve mainStartLifetime = new MinMaxCurve { constantMax = 5f };
        internal MinMaxCurve mainStartSize = new MinMaxCurve { constantMax = 1f };
        internal float shapeAngle = 25f;
        internal bool forceEnabled;
        internal bool sizeEnabled;

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public ShapeModule shape
        {
            get { return new ShapeModule(this); }
        }

        public ForceOverLifetimeModule forceOverLifetime
        {
            get { return new ForceOverLifetimeModule(this); }
        }

        public SizeOverLifetimeModule sizeOverLifetime
        {
            get { return new SizeOverLifetimeModule(this); }
        }

        public struct MinMaxCurve
        {
            public float constantMin { get; set; }
            public float constantMax { get; set; }

            // As Unity: the constant is the max of the pair.
            public float constant
            {
                get { return constantMax; }
                set { constantMax = value; }
            }
        }

        public struct MainModule
        {
            readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public int maxParticles
            {
                get { return system.mainMaxParticles; }
                set { system.mainMaxParticles = value; }
            }

            public MinMaxCurve startLifetime
            {
                get { return system.mainStartLifetime; }
                set { system.mainStartLifetime = value; }
            }

            public MinMaxCurve startSize
            {
                get { return system.mainStartSize; }
                set { system.mainStartSize = value; }
            }
        }

        public struct ShapeModule
        {
            readonly ParticleSystem system;

            internal ShapeModule(ParticleSystem system)
            {
                this.system = system;
            }

            public float angle
            {
                get { return system.shapeAngle; }
                set { system.shapeAngle = value; }
            }
        }

        public struct ForceOverLifetimeModule
        {
            readonly ParticleSystem system;

            internal ForceOverLifetimeModule(ParticleSystem system)
            {
                this.system = system;
            }

            public bool enabled
            {
                get { return system.forceEnabled; }
                set { system.forceEnabled = value; }
            }
        }

        public struct SizeOverLifetimeModule
        {
            readonly ParticleSystem system;

            internal SizeOverLifetimeModule(ParticleSystem system)
            {
                this.system = system;
            }

            public bool enabled
            {
                get { return system.sizeEnabled; }
                set { system.sizeEnabled = value; }
            }
        }
    }
}
