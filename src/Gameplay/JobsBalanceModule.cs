using Common.Model;

namespace Gameplay
{
    /// <summary>
    /// Job balance: how many jobs are offered, how long a part delivery takes (seconds) and how
    /// far the test drive goes.
    /// </summary>
    public class JobsBalanceModule : ModelModule
    {
        private const string KEY_JOBS_TO_CHOOSE = "jobs.choose.count";
        private const string KEY_DELIVERY_TIME = "jobs.delivery.time";
        private const string KEY_TEST_DRIVE_DISTANCE = "jobs.testdrive.distance";

        public override void FillModelDescription(ModelDescription descriptions)
        {
            descriptions.AddDescription(KEY_JOBS_TO_CHOOSE, 3);
            descriptions.AddDescription(KEY_DELIVERY_TIME, 30f);
            descriptions.AddDescription(KEY_TEST_DRIVE_DISTANCE, 100f);
        }

        public override void OnModelDownloaded()
        {
        }

        public int JobsToChooseCount()
        {
            return settings.GetInt(KEY_JOBS_TO_CHOOSE, 3);
        }

        public float DeliveryTime()
        {
            return settings.GetFloat(KEY_DELIVERY_TIME, 30f);
        }

        public float TestDriveDistance()
        {
            return settings.GetFloat(KEY_TEST_DRIVE_DISTANCE, 100f);
        }
    }
}
