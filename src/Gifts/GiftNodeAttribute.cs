/*
 * Attribute that stores a group path string for gift node types.
 */
using System;

namespace Gifts
{
    public class GiftNodeAttribute : Attribute
	{
		public string groupName;

		/// <summary>
		/// Predefined paths in Default and Weighted families, matching the strings given to
		/// NodeGroup on the gift classes, such as Default/Lives.
		/// </summary>
		public class GroupConstants
		{
			public const string DEFAULT_CURRENCY_GIFT = "Default/Currency";

			public const string DEFAULT_BOOSTER_GIFT = "Default/Booster";

			public const string DEFAULT_LIVES_GIFT = "Default/Lives";

			public const string DEFAULT_UNLIMITED_LIVES_GIFT = "Default/UnlimitedLives";

			public const string WEIGHTED_CURRENCY_GIFT = "Weighted/Currency";

			public const string WEIGHTED_BOOSTER_GIFT = "Weighted/Booster";

			public const string WEIGHTED_LIVES_GIFT = "Weighted/Lives";
		}

		public GiftNodeAttribute(string name)
		{
			groupName = name;
		}
    }
}
