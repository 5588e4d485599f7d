// Stand-in for the Unity engine's ParticleSystem (UnityEngine): keeps its main and emission settings (the modules write through to the system like Unity's) but has no bursts and never holds a particle: emitting does nothing, so particleCount is 0.
namespace UnityEngine
{
    /// <summary>
    /// main and emission build a new wrapper on each read that holds just the system reference. The
    /// other module properties return a default struct with no system behind it.
    /// </summary>
    public class ParticleSystem : Component
    {
        private int _maxParticles = 1000;
        private bool _loop = true;
        private MinMaxGradient _startColor = new MinMaxGradient(Color.white);
        private MinMaxCurve _startLifetime = new MinMaxCurve(5f);
        private MinMaxCurve _startSize = new MinMaxCurve(1f);
        private ParticleSystemSimulationSpace _simulationSpace;
        private bool _emissionEnabled = true;
        private MinMaxCurve _rateOverTime = new MinMaxCurve(10f);

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        /// <summary>
        /// Setting enabled on any of these default modules changes only the returned copy and is
        /// lost, whereas Unity's modules write the setting through to the particle system.
        /// </summary>
        public SubEmittersModule subEmitters => default;
        public VelocityOverLifetimeModule velocityOverLifetime => default;
        public ForceOverLifetimeModule forceOverLifetime => default;
        public RotationOverLifetimeModule rotationOverLifetime => default;
        public ColorOverLifetimeModule colorOverLifetime => default;
        public SizeOverLifetimeModule sizeOverLifetime => default;
        public TextureSheetAnimationModule textureSheetAnimation => default;

        public int particleCount => 0;
        /// <summary>
        /// time is a plain stored value that never advances, unlike Unity, where it reports the
        /// playback position.
        /// </summary>
        public float time { get; set; }
        public uint randomSeed { get; set; }

        public void Play()
        {
        }

        public void Stop()
        {
        }

        public void Clear()
        {
        }

        public void Clear(bool withChildren)
        {
        }

        public void Simulate(float t)
        {
        }

        public void Emit(int count)
        {
        }

        public void Emit(EmitParams emitParams, int count)
        {
        }

        public void Emit(Particle particle)
        {
        }

        public int GetParticles(Particle[] particles)
        {
            return 0;
        }

        public void SetParticles(Particle[] particles, int size)
        {
        }

        public struct MainModule
        {
            private readonly ParticleSystem _system;

            internal MainModule(ParticleSystem system)
            {
                _system = system;
            }

            public int maxParticles
            {
                get => _system._maxParticles;
                set => _system._maxParticles = value;
            }

            public bool loop
            {
                get => _system._loop;
                set => _system._loop = value;
            }

            public MinMaxGradient startColor
            {
                get => _system._startColor;
                set => _system._startColor = value;
            }

            public MinMaxCurve startLifetime
            {
                get => _system._startLifetime;
                set => _system._startLifetime = value;
            }

            public MinMaxCurve startSize
            {
                get => _system._startSize;
                set => _system._startSize = value;
            }

            public ParticleSystemSimulationSpace simulationSpace
            {
                get => _system._simulationSpace;
                set => _system._simulationSpace = value;
            }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem _system;

            internal EmissionModule(ParticleSystem system)
            {
                _system = system;
            }

            public bool enabled
            {
                get => _system._emissionEnabled;
                set => _system._emissionEnabled = value;
            }

            public MinMaxCurve rateOverTime
            {
                get => _system._rateOverTime;
                set => _system._rateOverTime = value;
            }

            public int burstCount => 0;

            public int GetBursts(Burst[] bursts)
            {
                return 0;
            }
        }

        public struct SubEmittersModule
        {
            public ParticleSystem birth0 => null;
        }

        public struct VelocityOverLifetimeModule
        {
            public bool enabled { get; set; }
        }

        public struct ForceOverLifetimeModule
        {
            public bool enabled { get; set; }
        }

        public struct RotationOverLifetimeModule
        {
            public bool enabled { get; set; }
        }

        public struct ColorOverLifetimeModule
        {
            public bool enabled { get; set; }
        }

        public struct SizeOverLifetimeModule
        {
            public bool enabled { get; set; }
        }

        public struct TextureSheetAnimationModule
        {
            public bool enabled { get; set; }
        }

        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant)
            {
                mode = ParticleSystemCurveMode.Constant;
                constantMin = constant;
                this.constant = constant;
            }

            public ParticleSystemCurveMode mode { get; set; }
            public float constantMin { get; set; }
            public float constant { get; set; }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        public struct MinMaxGradient
        {
            public MinMaxGradient(Color color)
            {
                this.color = color;
            }

            public Color color { get; set; }

            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }

        public struct Burst
        {
            public short maxCount { get; set; }
        }

        public struct Particle
        {
            public uint randomSeed { get; set; }
            public float remainingLifetime { get; set; }
            public float startSize { get; set; }
            public Vector3 velocity { get; set; }
        }

        public struct EmitParams
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public Vector3 axisOfRotation { get; set; }
            public float rotation { get; set; }
            public Vector3 rotation3D { get; set; }
            public float startLifetime { get; set; }
            public float startSize { get; set; }
            public Color startColor { get; set; }
            public uint randomSeed { get; set; }
        }
    }
}
