// Stand-in for the Unity engine (no renderer, physics, sound or scene files): AudioSource, AudioListener and the
// mixer group. No sound is output; a source keeps its settings and plays its clip on the clock (unscaled time,
// as audio is), so that isPlaying and time read as in Unity.
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        bool m_Playing;
        bool m_Paused;
        bool m_TimeSet;
        float m_Position;
        float m_Since;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public int priority { get; set; } = 128;
        public float spatialBlend { get; set; }
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public AudioRolloffMode rolloffMode { get; set; } = AudioRolloffMode.Logarithmic;
        public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }

        float Elapsed { get { return m_Position + (Time.unscaledTime - m_Since) * pitch; } }

        /// <summary>True from Play until the clip has run its length (for ever when it loops), not while paused.</summary>
        public bool isPlaying
        {
            get
            {
                if (!m_Playing || m_Paused || clip == null)
                    return false;
                return loop || Elapsed < clip.length;
            }
        }

        /// <summary>The playback position in seconds.</summary>
        public float time
        {
            get
            {
                if (!m_Playing || m_Paused)
                    return m_Position;
                float t = Elapsed;
                float length = clip != null ? clip.length : 0f;
                if (length <= 0f)
                    return 0f;
                return loop ? t % length : Mathf.Min(t, length);
            }
            set
            {
                m_Position = value;
                m_Since = Time.unscaledTime;
                m_TimeSet = true;
            }
        }

        /// <summary>Starts the clip from the start, or from the time a script set before.</summary>
        public void Play()
        {
            if (!m_TimeSet)
                m_Position = 0f;
            m_TimeSet = false;
            m_Since = Time.unscaledTime;
            m_Playing = true;
            m_Paused = false;
        }

        public void Stop()
        {
            m_Playing = false;
            m_Paused = false;
            m_TimeSet = false;
            m_Position = 0f;
        }

        public void Pause()
        {
            if (!m_Playing || m_Paused)
                return;
            m_Position = time;
            m_Paused = true;
        }

        public void UnPause()
        {
            if (!m_Paused)
                return;
            m_Paused = false;
            m_Since = Time.unscaledTime;
        }

        /// <summary>Fires the clip once on top of the source's own sound; there is no output to hear it.</summary>
        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }

    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }
}
