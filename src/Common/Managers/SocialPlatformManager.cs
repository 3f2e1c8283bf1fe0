using Common.Managers.SocialPlatforms;

namespace Common.Managers
{
    /// <summary>
    /// Creates and starts the platform the leaderboards go through (Google Play Games).
    /// </summary>
    public class SocialPlatformManager : Manager
    {
        public CommonSocialPlatform social { get; private set; }

        public override void Init()
        {
            social = new GooglePlayGamesSocialPlatform();
            social.Init();
        }
    }
}
