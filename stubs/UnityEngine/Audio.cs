// Stand-in for Unity's audio: clips with a length, sources that "play" for that long in game time, mixer groups; no sound.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private Audio.AudioMixerGroup m_OutputAudioMixerGroup;
        [SerializeField] private bool m_Loop;

        private bool playing;
        private float endTime;

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public Audio.AudioMixerGroup outputAudioMixerGroup { get { return m_OutputAudioMixerGroup; } set { m_OutputAudioMixerGroup = value; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }

        // Playing until the clip's length of game time has passed since Play (forever when looping).
        public bool isPlaying { get { return playing && (m_Loop || Time.time < endTime); } }

        public void Play()
        {
            playing = m_Clip != null;
            endTime = playing ? Time.time + m_Clip.length : 0f;
        }

        public void Stop()
        {
            playing = false;
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
    }
}
