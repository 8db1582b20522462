namespace Gifts
{
	/// <summary>
	/// A gift of boosters.
	/// </summary>
	public interface IBoosterGift
	{
		BoosterType ValueType { get; }
	}
}
