namespace Gifts
{
	/// <summary>
	/// A gift of soft currency; the UI flies it to its currency's counter.
	/// </summary>
	public interface ICurrencyGift
	{
		SoftCurrencyType ValueType { get; }
	}
}
