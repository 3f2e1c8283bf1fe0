/*
 * Builds a case-insensitive lookup from clip name to clip when Init runs, and answers lookups from
 * it. A name with no matching clip gives null.
 */
using System;
using System.Collections.Generic;
using Common.Managers;
using UnityEngine;

namespace Common.Audio
{
    /// <summary>
    /// Finds the game's sound clips by name, whatever the letter case.
    /// </summary>
    public class ClipsManager : Manager
    {
        [SerializeField]
        private AudioClip[] clips = new AudioClip[0];

        private readonly Dictionary<string, AudioClip> clipsByName = new Dictionary<string, AudioClip>(StringComparer.OrdinalIgnoreCase);

        public override void Init()
        {
            clipsByName.Clear();
            foreach (AudioClip clip in clips)
            {
                // The indexer is used rather than Add, so when two clips share a name (ignoring
                // case) the later one in the array wins instead of throwing.
                clipsByName[clip.name] = clip;
            }
        }

        public AudioClip GetClipFor(string clipName)
        {
            AudioClip clip;
            return clipsByName.TryGetValue(clipName, out clip) ? clip : null;
        }
    }
}
