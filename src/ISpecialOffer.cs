/*
 * Special offer contract: availability per location, use, priority, old and new localized prices,
 * rewards, and expiry and sell-out state.
 */
using UnityEngine;

public interface ISpecialOffer
{
	bool IsAvailableOnLocation(SpecialOfferLocation location);
	void Use();
	int Priority { get; }
	string GetLocalizedOldPriceText();
	string GetLocalizedNewPriceText();
	RewardsList RewardsList { get; }
	SpecialOfferLocation LocationFlags { get; }
	bool OneTimePurchase { get; }
	string Id { get; }
	int Percent { get; }
	bool IsTimedOffer();
	bool Expired { get; }
	bool IsSoldOut();
	/// <summary>
	/// Remaining time as a whole number of seconds.
	/// </summary>
	int GetSecondsLeft();
}
