/*
 * Registers default per-tool upgrade values (price, delivery time, difficulty cap, get-it-now
 * price) under string keys built from the tool id. FillModelDescription must find a GameConfig in
 * the scene, because it sizes its loop from the tool count in that GameConfig's UpgradesConfig
 * child. The getters read the same keys from the inherited settings and pass along the caller's
 * default.
 */
using Common.Managers;
using UnityEngine;
using Mechanic;
using Common.Model;

namespace Gameplay
{
	public class UpgradesModule : ModelModule
	{
		public UpgradesModule()
		{
		}

		protected string keyToolPrice( int id )
		{
			return "upgrades.price." + id;
		}

		protected string keyToolDeliveryTime( int id )
		{
			return "upgrades.delivery." + id;
		}

		protected string keyToolDifficultyCap( int id )
		{
			return "upgrades.difficulty." + id;
		}
		protected string keyToolGetItNowPrice( int id )
		{
			return "upgrades.getitnow.price." + id;
		}

		public override void FillModelDescription( ModelDescription descriptions )
		{
			GameConfig config = FindObjectOfType<GameConfig>();
			var upgradesConfig = config.GetComponentInChildren<UpgradesConfig>();
			// Ids run from 1 to the tool count. For example, with 3 tools, tool 2 gets price 200,
			// delivery time 60 and get-it-now price 100.
			for (int i = 1; i <= upgradesConfig.Tools.Length; i++) {
				descriptions.AddDescription( keyToolPrice( i ), i * 100 );
				descriptions.AddDescription( keyToolDeliveryTime( i ), i * 30 );
				// The float cast keeps the division fractional. With 3 tools, ids 1, 2 and 3 get
				// 0.5, 1 and 1.5.
				descriptions.AddDescription( keyToolDifficultyCap( i ), (float)i / (upgradesConfig.Tools.Length - 1) );
				descriptions.AddDescription( keyToolGetItNowPrice( i ), i * 50 );
			}
			// The loop skips id 0, so its cap is added here.
			descriptions.AddDescription( keyToolDifficultyCap( 0 ), 0.14f );
		}

		public override void OnModelDownloaded()
		{
		}					

		public int ToolPrice( int id, int defaultPrice )
		{
			return settings.GetInt( keyToolPrice( id ), defaultPrice );
		}

		public int ToolDeliveryTime( int id, int defaultToolDeliveryTime )
		{
			return settings.GetInt( keyToolDeliveryTime( id ), defaultToolDeliveryTime );
		}

		public float ToolDifficulty( int id, float defaultDifficulty )
		{
			return settings.GetFloat( keyToolDifficultyCap( id ), defaultDifficulty );
		}
		public int ToolGetItNowPrice( int id, int defaultGetItNowPrice )
		{
			return settings.GetInt( keyToolGetItNowPrice( id ), defaultGetItNowPrice );
		}
	}
}
