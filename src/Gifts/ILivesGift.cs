namespace Gifts
{
	/// <summary>
	/// A gift of lives (marker; the lives nodes share no member beyond GiftNode's).
	/// </summary>
	public interface ILivesGift
	{
	}
}
