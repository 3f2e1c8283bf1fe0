using UnityEngine;

namespace Common.Model
{
    /// <summary>
    /// One part of the settings model: it describes its settings with their defaults and reads
    /// them back from settings once the model is in place.
    /// </summary>
    public abstract class ModelModule : MonoBehaviour
    {
        public ModelSettings settings;

        public abstract void FillModelDescription(ModelDescription descriptions);
        public abstract void OnModelDownloaded();
    }
}
