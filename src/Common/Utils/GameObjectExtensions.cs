/*
 * SetLayerRecursively recurses over transform children so the whole hierarchy, inactive children
 * included, gets the layer; GetOrCreateNew adds a T only when GetComponent finds none.
 */
using UnityEngine;

namespace Common.Utils
{
    public static class GameObjectExtensions
    {
        public static void SetLayerRecursively(this GameObject gameObject, int layer)
        {
            gameObject.layer = layer;
            foreach (Transform child in gameObject.transform)
            {
                child.gameObject.SetLayerRecursively(layer);
            }
        }

        public static T GetOrCreateNew<T>(this GameObject gameObject) where T : Component
        {
            T component = gameObject.GetComponent<T>();
            return component != null ? component : gameObject.AddComponent<T>();
        }
    }
}
