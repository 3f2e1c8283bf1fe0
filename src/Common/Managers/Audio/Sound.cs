using UnityEngine;
using UnityEngine.Audio;

namespace Common.Managers.Audio
{
    /// <summary>
    /// A one-shot sound: Play puts a short-lived audio source under the given parent (or at the
    /// scene root) that goes away when the clip has played.
    /// </summary>
    public class Sound
    {
        public AudioClip clip;
        public AudioMixerGroup mixerGroup;

        public void Play(Transform parent = null)
        {
            if (clip == null)
                return;

            GameObject soundObject = new GameObject("Sound " + clip.name);
            if (parent != null)
                soundObject.transform.SetParent(parent, false);

            AudioSource source = soundObject.AddComponent<AudioSource>();
            source.clip = clip;
            source.outputAudioMixerGroup = mixerGroup;
            source.Play();
            Object.Destroy(soundObject, clip.length);
        }
    }
}
