/// <summary>
/// Product view of an offer: keys, rewards, USD price and version.
/// </summary>
public interface ISpecialOfferProduct
{
	string GetProductKey();
	string GetHistoryKey();
	RewardsList GetRewardList();
	float GetUSDPrice();
	string GetMobileStoreKey();
	int GetOfferVersion();
	string GetPreviousProductKey();
}
