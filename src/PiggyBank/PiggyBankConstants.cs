/*
 * Holds the string keys the piggy bank code looks up: localization keys for title, descriptions
 * and the full label, pooled fly-effect names for the match-three and zoo scenes, and an audio
 * clip name.
 */
namespace PiggyBank
{
	public class PiggyBankConstants
	{
		public const string LOCALIZATION_PIGGY_BANK_TITLE = "PiggyBank.Title";
		public const string LOCALIZATION_PIGGY_BANK_DESCRIPTION = "PiggyBank.Description";
		public const string LOCALIZATION_PIGGY_BANK_FULL_DESCRIPTION = "PiggyBank.FullDescription";
		public const string LOCALIZATION_PIGGY_BANK_FULL = "PiggyBank.Full";

		public const string FLY_EFFECT_MATCH3_NAME = "PiggyBankMatch3CoinsSimpleEffect";
		public const string FLY_EFFECT_ZOO_NAME = "PiggyBankCoinsSimpleEffect";

		public const string AUDIO_COINS_ADD = "coin_add";
	}
}
