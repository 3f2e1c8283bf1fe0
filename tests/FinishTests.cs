/*
 * Tests of the end of a job. A finished repair pays and shows the score, a timeout shows the
 * failure, the score adds time left to depth points, and the OK button leads on to the tutorial
 * end, a rate reminder or the garage. BestScore reads the leaderboard that ScoreState posts to.
 * ShowScore opens ScoreState directly with a chosen time taken and depth.
 */
using System.Linq;
using Common.Managers;
using Common.Managers.States;
using Common.Utils;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using Gameplay;
using Mechanic;
using States;
using UnityEngine;
using UnityEngine.SceneManagement;
using VehicleAssembly;
using Xunit;

namespace Mechanic.Tests
{
    public class FinishTests : GameTest
    {
        /// <summary>
        /// Returns -1 if LoadScores has not run its callback by the time it returns. Otherwise it
        /// returns the top public all-time score.
        /// </summary>
        private static long BestScore()
        {
            long best = -1;
            PlayGamesPlatform.Instance.LoadScores(GooglePlayConstants.get.GetIDFor("leaderboard_leaderboard"), LeaderboardStart.TopScores, 1,
                LeaderboardCollection.Public, LeaderboardTimeSpan.AllTime, data => best = data.Scores[0].value);
            return best;
        }

        private void ShowScore(float secondsTaken, int depth, bool goToTutorialSuccess)
        {
            // Reuses a game already in the garage so that repeated calls keep their PlayerPrefs
            // and state; otherwise starts the first job.
            if (game == null || !(game.Top is GarageState))
                StartFirstJob();
            GlobalData.currentJob.timeLimitInSeconds = 180f;
            GlobalData.currentJob.depthSummarized = depth;
            // The end time is counted from the job's start, so secondsTaken is subtracted from the
            // 180-second limit.
            Manager.Get<StateMachineManager>().SetState<ScoreState>(new ScoreStateStartParameter
            {
                endTime = GlobalData.currentJob.jobsStartTime + secondsTaken,
                goToTutorialSuccess = goToTutorialSuccess
            });
            Wait(1.5f);
        }

        [Fact]
        public void AFixedVehiclePaysTheRewardAndLeadsThroughTheScoreBackToTheGarage()
        {
            StartFirstJob();
            Job job = GlobalData.currentJob;
            Inventory.SetPartCount(Part("Rear Left Wheel").GetVehiclePartInfo().Data, 1);
            Do("part Rear Left Wheel");
            Do("tap analizeElementButton");
            Do("tap replaceButton");

            string success = Do("tap useButton");

            Assert.Equal("SuccessState", Stack);
            // The reward is added to the 300 starting coins. Finishing also counts the job done,
            // clears the generated jobs and sets the time scale to 0.
            Assert.Equal(300 + job.reward, GlobalData.coins);
            Assert.Equal(1, GlobalData.jobsDone);
            Assert.Null(GlobalData.generatedJobs);
            Assert.Contains(GameConfig.jobsConfig.jobSuccessTexts, text => success.Contains(text));
            Assert.Equal(0f, TimeScaleHelper.value);

            Do("tap acceptButton");
            Wait(1.5f);
            ScoreStateConnector score = (ScoreStateConnector)game.TopScreen;
            Assert.Equal(BestScore().ToString(), score.points.GetComponent<UnityEngine.UI.Text>().text);

            Do("tap okButton");
            Wait(2.5f);
            Assert.Equal("GarageState", Stack);
            Assert.True(SceneManager.GetSceneByName("Garage0").isLoaded);
        }

        [Fact]
        public void ATimedOutJobShowsTheFailureAndLeadsBackToTheGarage()
        {
            StartFirstJob();
            // One second before the limit the timer reads 00:01; two more seconds run it out.
            Wait(GlobalData.currentJob.timeLimitInSeconds - 1f);
            Top<RepairVehicleOverviewState>();
            Assert.Contains("timerText \"00:01\"", game.Screen());

            string failure = Do("wait 2");

            Assert.Equal("FailureState", Stack);
            Assert.Contains(GameConfig.jobsConfig.jobFailureTexts.Single(), failure);
            Assert.Null(GlobalData.generatedJobs);
            Do("tap acceptButton");
            Wait(2.5f);
            Assert.Equal("GarageState", Stack);
        }

        [Fact]
        public void TheScoreIsTheTimeLeftPlusThirtyAPartDepth()
        {
            // 180 - 100 leaves 80 points for time, and depth 2 at 30 each adds 60, so the total is
            // 140. That total must also become the leaderboard's best score.
            ShowScore(100f, 2, false);

            ScoreStateConnector score = (ScoreStateConnector)game.TopScreen;
            Assert.Equal("80", score.timeLeftPoints.text);
            Assert.Equal("+60", score.diffPoints.text);
            Assert.Equal("140", score.points.GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal(140, BestScore());
        }

        [Fact]
        public void OkLeadsToTheTutorialEndThenToADueRateReminderThenToTheGarage()
        {
            ShowScore(10f, 1, true);
            Do("tap okButton");
            Top<TutorialSuccessState>();

            ShowScore(10f, 1, false);
            // A large total playtime makes the rate reminder due. After "later", the third score
            // goes straight back to the garage.
            PlayerPrefs.SetFloat("playtime.total", 1000f);
            Do("tap okButton");
            Top<RateUsState>();
            Do("tap laterButton");
            Wait(2.5f);
            Top<GarageState>();

            ShowScore(10f, 1, false);
            Do("tap okButton");
            Wait(2.5f);
            Top<GarageState>();
        }
    }
}
