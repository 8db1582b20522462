/*
 * Serializable ad provider settings: a placement id, a streak toggle and a daily streak maximum.
 */
using System;

[Serializable]
public struct ProviderSettings
{
	public AdsProvider adsProvider;
	public string placementID;
	public bool isUseStreak;
	public int maxStreakPerDay;
}
