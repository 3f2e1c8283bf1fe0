/*
 * Computes and shows the end-of-job score, sends it to the leaderboard and moves the player on
 * when they accept. The score is the whole seconds left on the current job plus a fixed bonus for
 * each unit of the job's summarized depth, and the end time comes from SuccessState. On accept,
 * the code checks three targets in order: the tutorial success screen, then a rate reminder, then
 * the garage.
 */
using Common.Managers;
using Gameplay;
using Common.Managers.States;
using Common.Managers.States.UI;
using UnityEngine;

namespace States
{
    public class ScoreStateStartParameter : StartParameter
    {
        public float endTime;
	    public bool goToTutorialSuccess;
    }

	public class ScoreState : BaseUIState<ScoreStateConnector>
	{
		private ScoreStateStartParameter startParameter;

		private const int DIFFICULTY_SCORE_MULTI = 30;
		private const int TIME_SCORE_MULTI = 1;

        protected override bool hasBackground => false;
        protected override bool hasBackgroundOverlay => true;

        public override void StartState(StartParameter parameter)
        {
            base.StartState(parameter);

            // A direct cast, so passing a different parameter type throws InvalidCastException.
            startParameter = (ScoreStateStartParameter)parameter;

	        connector.onOkButton = OnAccept;
			connector.onRankingButton = OnRanking;

            Mechanic.Job currentJob = GlobalData.currentJob;

			// Time left is the limit minus the time elapsed since the job started. For example, a
			// 300 s limit with start 10 and end 130 leaves 180 s, and depth 4 adds 120, for a
			// total of 300. If the job ran over time, leftTime is negative and lowers the total.
			float leftTime = currentJob.timeLimitInSeconds - (startParameter.endTime - currentJob.jobsStartTime);
			// The cast truncates toward zero, so 179.9 s left scores 179.
			int scoreForTime = (int)(leftTime * TIME_SCORE_MULTI);
			int scoreForDifficulty = currentJob.depthSummarized * DIFFICULTY_SCORE_MULTI;
			int totalScore = scoreForTime + scoreForDifficulty;

			connector.timeLeftPoints.text = scoreForTime.ToString();
			connector.diffPoints.text = "+" + scoreForDifficulty;
			connector.points.AnimateTo(totalScore);

            Manager.Get<SocialPlatformManager>().social.SaveScore(GooglePlayConstants.instance.GetIDFor("leaderboard_leaderboard"), totalScore);
            Debug.Log("score= " + totalScore);
		}

		private void OnAccept()
		{
			if (startParameter.goToTutorialSuccess)
			{
				Manager.Get<StateMachineManager>().SetState<TutorialSuccessState>(null);
				return;
			}

			// Total playtime is cast to int before the reminder check.
			if (Manager.Get<ModelManager>().timeBasedRateUs.HasToShowRateReminder((int) Manager.Get<TotalPlaytimeManager>().GetTotalPlaytime()))
			{
				Manager.Get<StateMachineManager>().SetState<RateUsState>(null);
				return;
			}

			Mechanic.EndGameplay.GoBackToGarage();
		}

		private void OnRanking()
		{
			Manager.Get<SocialPlatformManager>().social.ShowRanking(
			GooglePlayConstants.instance.GetIDFor("leaderboard_leaderboard"));
		}
	}
}
