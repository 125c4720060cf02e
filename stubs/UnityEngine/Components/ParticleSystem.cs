// Stand-in for Unity's ParticleSystem and the modules src sets (no particles on .NET: play state and settings are stored).
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        bool playing;
        float duration = 5f;
        float startRotationY;
        float rateOverTime = 10f;
        float rateOverDistance;
        SkinnedMeshRenderer shapeSkinnedMeshRenderer;
        bool forceOverLifetimeEnabled;

        public bool isPlaying { get { return playing; } }

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }
        public ShapeModule shape { get { return new ShapeModule(this); } }
        public ForceOverLifetimeModule forceOverLifetime { get { return new ForceOverLifetimeModule(this); } }

        /// <summary>
        /// Only flags change and nothing is emitted, so isPlaying stays true past duration, where
        /// Unity stops a non-looping system.
        /// </summary>
        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Family(withChildren))
            {
                ps.playing = true;
            }
        }

        public void Stop(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Family(withChildren))
            {
                ps.playing = false;
            }
        }

        ParticleSystem[] Family(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new ParticleSystem[] { this };
        }

        public struct MainModule
        {
            readonly ParticleSystem ps;

            internal MainModule(ParticleSystem ps)
            {
                this.ps = ps;
            }

            /// <summary>
            /// Read-only here; Unity also lets duration be set while the system is stopped.
            /// </summary>
            public float duration { get { return ps.duration; } }
            /// <summary>
            /// A float here; Unity types this, rateOverTime and rateOverDistance as MinMaxCurve,
            /// which a float converts to.
            /// </summary>
            public float startRotationY { get { return ps.startRotationY; } set { ps.startRotationY = value; } }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem ps;

            internal EmissionModule(ParticleSystem ps)
            {
                this.ps = ps;
            }

            public float rateOverTime { get { return ps.rateOverTime; } set { ps.rateOverTime = value; } }
            public float rateOverDistance { get { return ps.rateOverDistance; } set { ps.rateOverDistance = value; } }
        }

        public struct ShapeModule
        {
            readonly ParticleSystem ps;

            internal ShapeModule(ParticleSystem ps)
            {
                this.ps = ps;
            }

            public SkinnedMeshRenderer skinnedMeshRenderer
            {
                get { return ps.shapeSkinnedMeshRenderer; }
                set { ps.shapeSkinnedMeshRenderer = value; }
            }
        }

        public struct ForceOverLifetimeModule
        {
            readonly ParticleSystem ps;

            internal ForceOverLifetimeModule(ParticleSystem ps)
            {
                this.ps = ps;
            }

            public bool enabled { get { return ps.forceOverLifetimeEnabled; } set { ps.forceOverLifetimeEnabled = value; } }
        }
    }
}
