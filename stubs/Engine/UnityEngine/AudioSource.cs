// Stand-in for the engine: AudioSource. Sounds nothing; holds its clip, volume, mute and whether it was set playing.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        AudioClip m_Clip;
        float m_Volume = 1f;
        bool m_IsPlaying;

        public AudioClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        public bool mute { get; set; }

        public bool isPlaying { get { return m_IsPlaying; } }

        // Without a clip there is nothing to play.
        public void Play()
        {
            m_IsPlaying = m_Clip != null;
        }

        public void Pause()
        {
            m_IsPlaying = false;
        }

        public void Stop()
        {
            m_IsPlaying = false;
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
        }
    }
}
