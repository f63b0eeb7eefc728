// Stand-in for UnityEngine.ParticleSystem (with EmissionModule) and the legacy ParticleEmitter/EllipsoidParticleEmitter: state only, no particles.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get => ps.enableEmission; set => ps.enableEmission = value; }
        }

        public float duration { get; set; } = 5f;
        public bool loop { get; set; } = true;
        public float playbackSpeed { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public bool enableEmission { get; set; } = true;
        public EmissionModule emission => new EmissionModule(this);
        public bool isPlaying { get; private set; }
        public bool isPaused { get; private set; }
        public bool isStopped => !isPlaying && !isPaused;
        /// <summary>
        /// No particles exist, so particleCount is always 0 and Clear does nothing; withChildren is
        /// ignored throughout. Unity counts and removes live particles, children included.
        /// </summary>
        public int particleCount => 0;

        public void Play() => Play(true);
        public void Play(bool withChildren) { isPlaying = true; isPaused = false; }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) { isPlaying = false; isPaused = false; }
        public void Pause() => Pause(true);
        public void Pause(bool withChildren) { if (isPlaying) { isPlaying = false; isPaused = true; } }
        public void Clear() { }
        public void Clear(bool withChildren) { }
    }

    public class ParticleEmitter : Component
    {
        public bool emit { get; set; } = true;
    }

    public class EllipsoidParticleEmitter : ParticleEmitter { }
}
