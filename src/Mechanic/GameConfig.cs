/*
 * Scene component holding the game's prefabs, vehicles, garages and highlight colour; the static
 * accessors find it once and reach the upgrades, jobs and parts configs on it or its children.
 */
using UnityEngine;

namespace Mechanic
{
    /// <summary>
    /// The game's data: prefabs, vehicles and garages here, tools, jobs and parts in the configs
    /// below this object.
    /// </summary>
    public class GameConfig : MonoBehaviour
    {
        private static GameConfig cachedInstance;

        public static GameConfig instance
        {
            get
            {
                // The found object is cached; Unity's null check also counts a destroyed object as
                // null, so a new scene's config is found again.
                if (cachedInstance == null)
                    cachedInstance = FindObjectOfType<GameConfig>();
                return cachedInstance;
            }
        }

        /// <summary>
        /// Each of these calls searches the object and its children again; only the GameConfig
        /// itself is cached.
        /// </summary>
        public static UpgradesConfig upgradesConfig { get { return instance.GetComponentInChildren<UpgradesConfig>(); } }
        public static JobsConfig jobsConfig { get { return instance.GetComponentInChildren<JobsConfig>(); } }
        public static PartsConfig partsConfig { get { return instance.GetComponentInChildren<PartsConfig>(); } }
        public static Color highlightColor { get { return instance.partHighlightColor; } }

        public GameObject cameraPrefab;
        public GameObject testWorldPrefab;
        public GameObject[] vehicles;
        public GarageDetails[] garageDetails;

        [SerializeField] private Color partHighlightColor = Color.yellow;
    }
}
