/*
 * Reward granting unlimited lives for an amount of minutes. Receiving it passes the amount times
 * 60 and an optional source to the game controller. Its UI text formats the amount as hours and
 * minutes.
 */
using System;
using UnityEngine;

public class UnlimitedLivesReward : BaseReward
{
	public UnlimitedLivesReward(int amount, CurrencySource? source = null) : base(amount)
	{
		Source = source;
	}

	public override void ReceiveReward()
	{
		// A null source falls back to CurrencySource.None.
		MonoSingleton<GameController>.Instance.AddUnlimitedLives(_amount * 60, Source ?? CurrencySource.None);
	}

	public override string GetUIText()
	{
		return GetLeftTime(_amount);
	}

	public override string GetUIPrefabName()
	{
		return "unlimited_lives";
	}

	public static string GetLeftTime(int amount)
	{
		string result = string.Empty;

		// A negative amount returns the empty string.
		if (amount >= 0)
		{
			var span = new TimeSpan(0, amount, 0);
			// The cast truncates TotalHours, so hours can exceed 23. Examples: 90 gives 1 and 30
			// with both in the format, 120 gives only 2 hours, 45 gives only 45 minutes, and 1500
			// gives 25 hours.
			int hours = (int)span.TotalHours;
			int min = span.Minutes;

			if (hours != 0)
			{
				if (span.Minutes != 0)
				{
					result = string.Format(Language.Get("TimerFormat.Hours", "Common"), hours, min);
				}
				else
				{
					var format = Language.Get("TimerFormat.OnlyHours", "Common");
					result = string.Format(format, hours);
				}
			}
			else
			{
				var format = Language.Get("TimerFormat.OnlyMinutes", "Common");
				result = string.Format(format, span.Minutes);
			}
		}

		return result;

	}

	public override Sprite GetIcon()
	{
		return GameIconsSettings.Asset.UlimitedLifes;
	}
}
