/*
 * Creates a looping audio source for the music clip in Init, which must run before Play can use
 * it.
 */
using Common.Managers;
using UnityEngine;

namespace Common.Audio
{
    /// <summary>
    /// Plays the music clip in a loop.
    /// </summary>
    public class MusicManager : Manager
    {
        [SerializeField]
        private AudioClip music;

        private AudioSource source;

        public override void Init()
        {
            source = gameObject.AddComponent<AudioSource>();
            source.clip = music;
            source.loop = true;
        }

        public void Play()
        {
            // Checking first keeps repeated calls from restarting the track.
            if (!source.isPlaying)
                source.Play();
        }
    }
}
