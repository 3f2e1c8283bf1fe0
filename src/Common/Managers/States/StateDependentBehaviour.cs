using UnityEngine;

namespace Common.Managers.States
{
    /// <summary>
    /// Destroys its object once the state it was tied to has left the state stack.
    /// </summary>
    public class StateDependentBehaviour : MonoBehaviour
    {
        private State state;

        public static void Add(GameObject gameObject, State state)
        {
            gameObject.AddComponent<StateDependentBehaviour>().state = state;
        }

        void Update()
        {
            if (state == null || !state.enabled)
                Destroy(gameObject);
        }
    }
}
