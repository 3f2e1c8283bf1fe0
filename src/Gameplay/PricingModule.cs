/*
 * Registers the price settings with their defaults and reads them back, each getter passing the
 * same default for when the settings have no value. One garage price is registered for each garage
 * in the scene's GameConfig, rising by 500 per index, so garage 0 costs nothing.
 */
using Common.Model;
using Mechanic;
using UnityEngine;

namespace Gameplay
{
    /// <summary>
    /// Prices: parts (a multiplier on their own price), the paid analysis, instant delivery,
    /// the coins an ad gives and the garages (the first is free).
    /// </summary>
    public class PricingModule : ModelModule
    {
        private const string KEY_PART_MULTIPLIER = "pricing.part.multiplier";
        private const string KEY_ANALIZE = "pricing.analize";
        private const string KEY_GET_IT_NOW = "pricing.getitnow";
        private const string KEY_COINS_FOR_AD = "pricing.coins.for.ad";
        private const int GARAGE_PRICE_STEP = 500;

        /// <summary>
        /// The key of one garage's price; index 2 gives "pricing.garage.2".
        /// </summary>
        private string keyGaragePrice(int index)
        {
            return "pricing.garage." + index;
        }

        public override void FillModelDescription(ModelDescription descriptions)
        {
            descriptions.AddDescription(KEY_PART_MULTIPLIER, 1f);
            descriptions.AddDescription(KEY_ANALIZE, 50);
            descriptions.AddDescription(KEY_GET_IT_NOW, 30);
            descriptions.AddDescription(KEY_COINS_FOR_AD, 50);
            // Needs a GameConfig in the loaded scene; the length of its garage list decides how
            // many garage keys are registered.
            GameConfig config = FindObjectOfType<GameConfig>();
            for (int i = 0; i < config.garageDetails.Length; i++)
            {
                descriptions.AddDescription(keyGaragePrice(i), i * GARAGE_PRICE_STEP);
            }
        }

        public override void OnModelDownloaded()
        {
        }

        public float GetPartPriceMultiplier()
        {
            return settings.GetFloat(KEY_PART_MULTIPLIER, 1f);
        }

        public int AnalizePrice()
        {
            return settings.GetInt(KEY_ANALIZE, 50);
        }

        public int GetItNowPrice()
        {
            return settings.GetInt(KEY_GET_IT_NOW, 30);
        }

        public int CoinsForAd()
        {
            return settings.GetInt(KEY_COINS_FOR_AD, 50);
        }

        public int GaragePrice(int garageIndex)
        {
            // The fallback matches the registered default, so garage 3 costs 3 × 500 = 1500 unless
            // the settings say otherwise.
            return settings.GetInt(keyGaragePrice(garageIndex), garageIndex * GARAGE_PRICE_STEP);
        }
    }
}
