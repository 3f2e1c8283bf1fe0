using UnityEngine;

namespace Mechanic
{
    /// <summary>
    /// Texts and pictures for jobs; "{0}" in a description is the broken area.
    /// </summary>
    public class JobsConfig : MonoBehaviour
    {
        public string[] jobDescriptions;
        public string[] jobSuccessTexts;
        public string[] jobFailureTexts;
        public Sprite[] customerPhotos;
    }
}
