using UnityEngine;

namespace Common.Managers
{
    /// <summary>
    /// Gives a scene component a static accessor; the instance is looked up in the loaded scenes
    /// on first use and again once it has been destroyed.
    /// </summary>
    public class MonoBehaviourSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T cachedInstance;

        public static T get
        {
            get
            {
                if (cachedInstance == null)
                    cachedInstance = FindObjectOfType<T>();
                return cachedInstance;
            }
        }

        public static T instance
        {
            get
            {
                return get;
            }
        }
    }
}
