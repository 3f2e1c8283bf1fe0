/*
 * Base for the per-part mount and unmount actions that VehiclePart calls, plus a shared sound
 * helper. PlaySound lowercases the enum name for the clip key, unlike BaseUIState.PlayGUISound,
 * which uses the name as-is.
 */
using Common.Managers.Audio;
using UnityEngine;
public abstract class VehiclePartBehaviour : MonoBehaviour
{
    #region Methods Public
    public abstract void Mount(GameObject gameObject);
    public abstract void Unmount(GameObject gameObject);
    public abstract string ActionName();
    #endregion
    #region Methods Protected Utility
    protected void PlaySound(Gameplay.Audio.GameSound gameSound)
    {
        var sound = new Sound() { clip = Common.Managers.Manager.Get<Common.Audio.ClipsManager>().GetClipFor(gameSound.ToString().ToLower()), mixerGroup = Common.Managers.Manager.Get<Common.Audio.MixersManager>().uiMixerGroup };
        sound.Play(null);
    }
    #endregion
}
