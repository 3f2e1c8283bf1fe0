/*
 * Runs the title screen. It pauses time, starts the music, offers cross-promotion, and shows the
 * leaderboard and other-games buttons only when they are enabled. A title ad is attempted once per
 * player session. Start loads the current garage scene additively, then enters GarageState with
 * the job list pushed on top.
 */
using Common.Audio;
using Common.Behaviours;
using Common.Crosspromo;
using Common.Managers;
using Common.Managers.States;
using Common.Managers.States.UI;
using Common.Utils;
using GameUI;

using Gameplay;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace States
{
	public class TitleState : BaseUIState<TitleStateConnector>
	{
		public Sprite titleScreen;
		public Sprite logo;
		public Sprite logoIOS;

		protected override bool hasBackground
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// The flag lives in PlayerPrefs under a key that includes the session number, so each new
		/// session number starts unflagged.
		/// </summary>
		private bool shownAdThisSession { get { return PlayerPrefs.GetInt("shown.title.ad." + PlayerSession.GetSessionNo()) == 1; }
			set { PlayerPrefs.SetInt("shown.title.ad." + PlayerSession.GetSessionNo(), value ? 1 : 0); } }

		public override void StartState(StartParameter parameter)
		{
			// The time scale is zeroed before the base start runs.
			TimeScaleHelper.value = 0f;
			base.StartState(parameter);

			InitConnector();

			Manager.Get<MusicManager>().Play();
			Manager.Get<CrosspromoManager>().TryToShowIconAt(Manager.Get<CanvasManager>().canvas, this, new Vector2(1f, 0.6f));

			connector.leaderboardsGO.SetActive(Manager.Get<ModelManager>().leaderboards.LeaderboardsEnabled());

            if (!shownAdThisSession)
            {
                 TryToShowAd();
                 // The flag is set after the attempt whatever its outcome, so the title screen
                 // makes at most one ad attempt per session.
                 shownAdThisSession = true;
            }

            connector.titleImage.sprite = titleScreen;
						ChooseLogo();
		}

		private void InitConnector()
		{
			connector.onStartButtonClicked = OnStart;
			connector.onSeeOtherGamesButtonClicked = OnSeeOtherGames;
			connector.onLeaderboardsButton = OnLeaderboards;

			connector.seeOtherGamesGO.SetActive(Manager.Get<ModelManager>().sog.IsSOGEnabled());
		}

		private void OnStart()
		{
			// After the additive load, GarageState becomes current and ChooseJobState is pushed
			// over it, so the job list opens first.
			MonoBehaviourSingleton<LoadAsync>.get.Load(SceneManager.LoadSceneAsync("Garage" + GlobalData.currentGarage, LoadSceneMode.Additive), delegate
			{
				Manager.Get<StateMachineManager>().SetState<GarageState>();
				Manager.Get<StateMachineManager>().PushState<ChooseJobState>();
			});
		}

		private void OnSeeOtherGames()
		{
			Application.OpenURL(Manager.Get<ModelManager>().sog.GetSOGURL());
			Manager.Get<StatsManager>().SeeOtherGamesClicked();
		}

		private void OnLeaderboards()
		{
			Manager.Get<SocialPlatformManager>().social.ShowRanking(Singleton<GooglePlayConstants>.get.GetIDFor("leaderboard_leaderboard"));
		}

		private void ChooseLogo()
		{
			connector.logoImage.sprite = logo;
		}
	}
}
