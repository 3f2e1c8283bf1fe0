using UnityEngine;
using VehicleAssembly;

namespace Mechanic
{
    /// <summary>
    /// A repair job. The first job breaks the tutorial group of the chosen vehicle prefab; any
    /// other job breaks its own hidden copy of a group, so jobs on one group keep their own
    /// damage. The vehicle spawned for the job copies that group's state. A job tied to a tool is
    /// locked until the tool is unlocked.
    /// </summary>
    public class Job
    {
        private const float DESTROY_PART_CHANCE = 0.5f;
        private const float DAMAGE_PART_CHANCE = 0.5f;
        private const float BASE_TIME_LIMIT = 120f;
        private const float TIME_LIMIT_PER_DEPTH = 60f;
        private const int REWARD_PER_DEPTH = 50;

        public GameObject vehicle;
        public VehiclePartGroup brokenGroup;
        public ColorVariation colorVariation;
        public Sprite customerPhoto;
        public string description;
        public float difficulty;
        public float rarity;
        public float timeLimitInSeconds;
        public float jobsStartTime;
        public int reward;
        /// <summary>
        /// Summed over the broken parts: how deep each sits, 1 for a part with no dependency and
        /// one more for each part that must come off before it.
        /// </summary>
        public int depthSummarized;
        public bool analysisDone;

        private readonly Tool tool;

        public bool Locked { get { return tool != null && !tool.IsUnlocked; } }

        public Job(Tool tool, bool isFirstJob)
        {
            this.tool = tool;
            vehicle = Misc.Random(GameConfig.instance.vehicles);
            Vehicle vehicleComponent = vehicle.GetComponent<Vehicle>();

            if (isFirstJob)
            {
                brokenGroup = vehicleComponent.GetRandomGroup();
                RepairGroup(brokenGroup);
                brokenGroup = vehicleComponent.GetBrokenTutorialGroup();
            }
            else
            {
                difficulty = Random.Range(0f, GameConfig.upgradesConfig.GetDifficultyCap(tool));
                brokenGroup = Object.Instantiate(vehicleComponent.GetRandomGroup());
                brokenGroup.gameObject.SetActive(false);
                // Kept over the scene loads between choosing the job and spawning its vehicle.
                Object.DontDestroyOnLoad(brokenGroup.gameObject);
                brokenGroup.Break(DESTROY_PART_CHANCE, DAMAGE_PART_CHANCE, difficulty);
            }

            foreach (VehiclePartInfo info in brokenGroup.GetBrokenPartsData())
            {
                depthSummarized += Depth(info.PartGameObject.GetComponent<VehiclePart>());
            }

            rarity = Random.value;
            timeLimitInSeconds = BASE_TIME_LIMIT + TIME_LIMIT_PER_DEPTH * depthSummarized;
            reward = brokenGroup.GetBrokenPartsPrice() + REWARD_PER_DEPTH * depthSummarized;
            colorVariation = Misc.Random(vehicleComponent.colorVariations);
            customerPhoto = Misc.Random(GameConfig.jobsConfig.customerPhotos);
            description = Misc.Random(GameConfig.jobsConfig.jobDescriptions).Replace("{0}", brokenGroup.GroupName.ToLower());
        }

        /// <summary>
        /// Heals what earlier jobs broke in the prefab group, so the group shows this job's damage
        /// only.
        /// </summary>
        private static void RepairGroup(VehiclePartGroup group)
        {
            foreach (VehiclePartInfo info in group.GetBrokenPartsData())
            {
                info.PartGameObject.GetComponent<VehiclePart>().Repair();
            }
        }

        private static int Depth(VehiclePart part)
        {
            int depth = 1;
            for (VehiclePart dependency = part.GetFirstDependency(); dependency != null; dependency = dependency.GetFirstDependency())
            {
                depth++;
            }
            return depth;
        }
    }
}
