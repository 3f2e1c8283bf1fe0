// Stand-in for the Unity engine (UnityEngine, UnityEngine.Audio): AudioClip, AudioSource and
// AudioMixerGroup. No sound is made; playback state follows real (unscaled) time.
using System;

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
    }
}

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        AudioClip()
        {
        }

        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            if (channels <= 0 || frequency <= 0 || lengthSamples < 0)
                throw new ArgumentException("AudioClip.Create needs positive channels and frequency and a non-negative length.");
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
        }
    }

    public sealed class AudioSource : Behaviour
    {
        /// <summary>
        /// No Pause or UnPause exists in this stub, so m_paused is only ever cleared, while Unity's
        /// AudioSource can pause and resume playback.
        /// </summary>
        bool m_playing;
        bool m_paused;
        double m_start;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }

        public bool isPlaying
        {
            get
            {
                if (!m_playing || m_paused || clip == null)
                    return false;
                return loop || Time.s_unscaledTime - m_start < clip.length;
            }
        }

        public void Play()
        {
            if (clip == null)
                return;
            m_playing = true;
            m_paused = false;
            m_start = Time.s_unscaledTime;
        }

        public void Stop()
        {
            m_playing = false;
            m_paused = false;
        }

        internal override void OnEngineEnable()
        {
            if (playOnAwake && clip != null)
                Play();
        }

        internal override void OnEngineDisable()
        {
            Stop();
        }

        internal override void CopyFrom(Component source, Cloner cloner)
        {
            var s = (AudioSource)source;
            clip = cloner.Remap(s.clip);
            loop = s.loop;
            playOnAwake = s.playOnAwake;
            outputAudioMixerGroup = cloner.Remap(s.outputAudioMixerGroup);
        }
    }
}
