/*
 * Runs the job selection screen. On start it gets the job list, which is generated once and cached
 * in GlobalData, then asks the connector to show one entry per job. Reviewing a job sets the
 * current job and vehicle and pushes the details screen; accepting unwinds the stack and loads the
 * repair overview. A locked entry opens the tool order screen instead. When the screen is
 * unfrozen, the same list is shown again.
 */
using System;
using System.Collections.Generic;

using Common.Managers;
using Common.Managers.States;
using Common.Managers.States.UI;
using Gameplay;

using Mechanic;
using UnityEngine;

namespace States
{
	public class ChooseJobState : BaseUIState<ChooseJobStateConnector>
	{
		/// <summary>
		/// The jobs now on screen. OnReview indexes this list with the connector's row index.
		/// </summary>
		private List<Job> jobList = new List<Job>();

		protected override GameUI.TopBarController.TopBarMode topBarMode
		{
			get
			{
				return GameUI.TopBarController.TopBarMode.Back;
			}
		}

		protected override GameUI.TopBarController.OnReturnTransition topBarOnReturnTransition
		{
			get
			{
				return () => {
					Manager.Get<StateMachineManager>().PopState();
					Manager.Get<StateMachineManager>().SetState<GarageState>();
				};
			}
		}
		
		protected override bool hasBackground
		{
			get
			{
				return true;
			}
		}

		public override void StartState(StartParameter parameter)
		{
			base.StartState(parameter);
			InitAll();
		}

		private void InitAll()
		{ 
			connector.ClearList();

			jobList = GetJobList();

			connector.onReviewButton = OnReview;
			connector.onLockedJobButton = OnLockedJob;

			InitConnectorWithJobs(jobList);
		}

        private List<Job> GetJobList()
        {
			List<Job> l = new List<Job>();

			// New jobs are made only when no cached list exists or it is empty; otherwise the
			// stored list is reused, so the offers stay the same across visits.
			if (GlobalData.generatedJobs == null || GlobalData.generatedJobs.Count == 0)
			{
				bool isFirstJob = (GlobalData.jobsDone == 0);

				var defaultJobs = Manager.Get<ModelManager>().jobsBalance.JobsToChooseCount();

				for (int i = 0; i < defaultJobs; i++)
				{
					l.Add(new Job(null, isFirstJob));
				}

				// After the first completed job, one extra job tied to the next tool to unlock is
				// added. For example, a count of 3 with jobsDone 2 gives 4 jobs.
				if (GlobalData.jobsDone > 0)
				{
					l.Add(new Job(GameConfig.upgradesConfig.GetNextToolToUnlock(), false));
				}

				GlobalData.generatedJobs = l;
            }
			else
			{
				l = GlobalData.generatedJobs;
			}

			return l;
        }

        /// <summary>
        /// The screen is rebuilt from the existing jobList without regenerating, for example after
        /// returning from the details or tool screens.
        /// </summary>
        public override void UnfreezeState()
        {
			base.UnfreezeState();
			connector.ClearList();
			InitConnectorWithJobs(jobList);
        }

        private void InitConnectorWithJobs(List<Job> jobList) 
		{ 
			for (int i = 0; i < jobList.Count; i++)
			{
				Difficulties difficulty = CalculateDifficulty(jobList[i].difficulty);
     
				Rarity rarity = Misc.ToEnum<Rarity>(jobList[i].rarity);

				Sprite brokenComponentSprite = jobList[i].colorVariation.icon;

				connector.AddJob(i, brokenComponentSprite, jobList[i].brokenGroup.GroupName, difficulty, rarity, jobList[i].timeLimitInSeconds, jobList[i].reward, jobList[i].Locked);
			}
		}

		private Difficulties CalculateDifficulty(float difficulty)
		{
			float maxDifficulty = GameConfig.upgradesConfig.GetMaxDifficulty();
			// Difficulty is scaled by the maximum before enum conversion. For example, 3 against a
			// maximum of 6 passes 0.5.
			return Misc.ToEnum<Difficulties>(difficulty / maxDifficulty);
		}

        private void OnReview(int i)
        {
			GlobalData.currentJob = jobList[i];
			// Array.IndexOf gives -1 if the job's vehicle is not in the configured array.
			GlobalData.CurrentVehicle = Array.IndexOf(GameConfig.instance.vehicles, GlobalData.currentJob.vehicle);

			Manager.Get<StateMachineManager>().PushState<JobDetailsState>(new JobDetailsStateStartParameter
			{

				onAccept = OnAcceptJob,
                onReturn = delegate()
                {
                    Manager.Get<StateMachineManager>().PopState();
                }
            });
		}

		private void OnLockedJob(int i)
		{
			Manager.Get<StateMachineManager>().PushState<OrderToolState>(new OrderToolStateStartParameter
			{
				tool = GameConfig.upgradesConfig.GetNextToolToUnlock()
			});
		}

		private void OnAcceptJob()
		{
			GlobalData.currentJob.jobsStartTime = Time.time;
			// Every state above GarageState is popped, then GarageState itself, before the repair
			// overview loads.
			Manager.Get<StateMachineManager>().PopStatesUntil<GarageState>();
			Manager.Get<StateMachineManager>().PopState();

			EndGameplay.ClearInitialScene();
			MonoBehaviourSingleton<LoadAsync>.get.Load<RepairVehicleOverviewState>();
		}
	}
}
