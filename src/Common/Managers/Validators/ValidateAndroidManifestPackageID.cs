using UnityEngine;

namespace Common.Managers.Validators
{
    /// <summary>
    /// Marks the ad manager's object for the build-time check of the Android package id; it does
    /// nothing while the game runs.
    /// </summary>
    public class ValidateAndroidManifestPackageID : MonoBehaviour
    {
    }
}
