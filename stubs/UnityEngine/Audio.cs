// Stand-in for the Unity engine: AudioSource, AudioClip and the audio mixer. Nothing is heard; a
// source counts as playing for its clip's length of game time after Play.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        private float m_StartTime = float.NegativeInfinity;

        public AudioClip clip { get; set; }

        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        public bool isPlaying
        {
            get { return clip != null && Time.time < m_StartTime + clip.length; }
        }

        public void Play()
        {
            m_StartTime = Time.time;
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> m_Values = new Dictionary<string, float>();

        public bool GetFloat(string name, out float value)
        {
            return m_Values.TryGetValue(name, out value);
        }

        public bool SetFloat(string name, float value)
        {
            m_Values[name] = value;
            return true;
        }
    }

    public class AudioMixerGroup : Object
    {
    }
}
