using Common.Managers;
using UnityEngine.Audio;

namespace Common.Audio
{
    /// <summary>
    /// Holds the mixer groups the sounds are routed to.
    /// </summary>
    public class MixersManager : Manager
    {
        public AudioMixerGroup uiMixerGroup;

        public override void Init()
        {
        }
    }
}
