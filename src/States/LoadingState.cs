/*
 * The loading screen. It shows the logo and checks every frame whether to move to the title
 * screen. It moves once the ad provider reports an available ad, or once 15 real-time seconds have
 * passed since the screen started, so a slow ad download cannot hold the player here for long.
 */
using Common.Managers;
using Common.Managers.States;
using Common.Managers.States.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace States
{
	public class LoadingState : BaseUIState<LoadingStateConnector>
	{
		public Sprite logoBlackIOS;
		public Sprite logoBlack;

		private const float tooMuchTimeOnAdsDownload = 15f;

		private float endTime;

		private Common.Managers.HeyzapManagerV2 heyzapManager;

		protected override bool canShowBanner
		{
			get
			{
				return false;
			}
		}

		public override void StartState(StartParameter parameter)
		{
			base.StartState(parameter);

			heyzapManager = Manager.Get<HeyzapManagerV2>();
			// Real time is used so the deadline holds even when the time scale is zero.
			endTime = Time.realtimeSinceStartup + tooMuchTimeOnAdsDownload;

			ChooseLogoBlack();
		}

		public override void UpdateState()
		{
			base.UpdateState();

			
			bool showLoadingAd = true;
			bool tooMuchTimeOnAds = Time.realtimeSinceStartup > endTime;
			
			if (tooMuchTimeOnAds || !showLoadingAd || heyzapManager.AreAnyAdsAvaible())
			{
				Manager.Get<StateMachineManager>().SetState<TitleState>(null);
			}
		}

		private void ChooseLogoBlack()
		{
		connector.logoImage.sprite = logoBlack;
		}
	}
}
