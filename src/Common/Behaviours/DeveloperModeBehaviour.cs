using Common.Managers;

namespace Common.Behaviours
{
    /// <summary>
    /// Marks a developer build of the scene: rewards come without watching ads.
    /// </summary>
    public class DeveloperModeBehaviour : MonoBehaviourSingleton<DeveloperModeBehaviour>
    {
        public bool isDeveloper;
    }
}
