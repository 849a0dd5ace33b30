// Stand-in for UnityEngine.ParticleSystem and ParticleSystemRenderer (engine not present): play/stop state only, no particles.
namespace UnityEngine
{
    /// <summary>A particle system: whether it plays and emits.</summary>
    public class ParticleSystem : Component
    {
        private bool m_playing;
        private bool m_enableEmission = true;

        /// <summary>Whether new particles are emitted.</summary>
        public bool enableEmission
        {
            get { return m_enableEmission; }
            set { m_enableEmission = value; }
        }

        /// <summary>Whether the system plays.</summary>
        public bool isPlaying
        {
            get { return m_playing; }
        }

        /// <summary>Whether the system is stopped.</summary>
        public bool isStopped
        {
            get { return !m_playing; }
        }

        /// <summary>Starts the system.</summary>
        public void Play()
        {
            m_playing = true;
        }

        /// <summary>Stops the system.</summary>
        public void Stop()
        {
            m_playing = false;
        }
    }

    /// <summary>The renderer of a particle system.</summary>
    public class ParticleSystemRenderer : Renderer
    {
    }
}
