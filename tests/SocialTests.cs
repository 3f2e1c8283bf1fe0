/*
 * Calls the game's social platform layer and checks what comes back from leaderboards and
 * achievements. Each test starts a new game, takes the platform from the SocialPlatformManager,
 * and works on ids of its own. Scores are saved and then read through the load callbacks, which
 * the tests expect to run before the call returns.
 */
using System;
using System.Linq;
using Common.Managers;
using Common.Managers.SocialPlatforms;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

namespace Mechanic.Tests
{
    public class SocialTests : GameTest
    {
        // The stand-in keeps scores and achievements across tests: each test uses its own ids.
        private static string NewId()
        {
            // A new GUID in "N" form makes every id unique, so earlier tests' scores and
            // achievements cannot collide with this one.
            return "test." + Guid.NewGuid().ToString("N");
        }

        private CommonSocialPlatform StartSocial()
        {
            NewGame();
            return Manager.Get<SocialPlatformManager>().social;
        }

        [Fact]
        public void ASavedScoreComesBackFromLoadBestScore()
        {
            CommonSocialPlatform social = StartSocial();
            string board = NewId();
            social.SaveScore(board, 120);
            // Two scores are saved to the same board; the best one read back must be 340.
            social.SaveScore(board, 340);

            IScore best = null;
            // best is read right after this call, so the callback must have run synchronously.
            social.LoadBestScore(board, s => best = s);
            Assert.Equal(340, best.value);
            Assert.Equal(board, best.leaderboardID);
        }

        [Fact]
        public void AMissingScoreGivesNoCallback()
        {
            CommonSocialPlatform social = StartSocial();
            string board = NewId();
            bool called = false;

            // None of the three load calls may call back for a board that has no score.
            social.LoadBestScore(board, s => called = true);
            social.LoadPlayerScore(board, s => called = true);
            social.LoadBestFriendScore(board, s => called = true);
            Assert.False(called);
        }

        [Fact]
        public void AnAchievementReportReachesTheActivePlatform()
        {
            CommonSocialPlatform social = StartSocial();
            // After the game starts, the Play Games platform is Social.Active.
            Assert.Same(PlayGamesPlatform.Instance, Social.Active);
            string reported = NewId();
            string progressed = NewId();

            // One achievement is reported complete through GKAchievementReporter and another is
            // set to 40 percent through the platform layer; both must be read back from
            // PlayGamesPlatform.
            GKAchievementReporter.ReportAchievement(reported, 100f, true);
            social.ReportProgress(progressed, 40.0);

            IAchievement[] achievements = null;
            PlayGamesPlatform.Instance.LoadAchievements(a => achievements = a);
            Assert.True(achievements.Single(a => a.id == reported).completed);
            Assert.Equal(40.0, achievements.Single(a => a.id == progressed).percentCompleted);
        }
    }
}
