// Stand-in for the Unity engine's API: AudioSource. Nothing is heard; it keeps its volume and whether it plays.
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        [SerializeField] private float m_Volume = 1f;

        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}
