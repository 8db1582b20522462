/*
 * Names of resources and product packs. Several are format strings:
 * string.Format(PACK_DAILY_BONUS, 3) gives DailyBonus3, and PACK_DAY_N_COMPLETE takes two
 * arguments.
 */
using UnityEngine;

namespace Products {
	public class ProductsConstants {
		public const string PRODUCTS_PACK_STORAGE = "ProductsPackStorage";
		/// <summary>
		/// Resource folder the product sources fall back to when their asset-bundle prefab is
		/// missing.
		/// </summary>
		public const string PRODUCTS_REWARD_PREFABS_PATH = "RewardPrefabs";
		public const string PACK_FACEBOOK = "FacebookGifts";
		public const string PACK_ADS = "AdsGifts";
		public const string PACK_UNSUPPORTED_ADS = "AdsUnsupportedGifts";
		public const string PACK_MISSING_FOR_N_DAYS = "MissingFor{0}DaysGifts";
		public const string PACK_DAY_N_COMPLETE = "{0}Day{1}Reward";
		public const string PACK_CHAPTER_N_COMPLETE = "{0}Reward";
		public const string PACK_DAILY_BONUS = "DailyBonus{0}";
		public const string PACK_OUT_OF_MOVES = "OutOfMovesProducts";
		public const string PACK_LIZZARD_RUN_AWAY = "LizzardsRunAwayProducts";
		public const string PACK_LOOTBOX1 = "1LootBox";
	}
}
