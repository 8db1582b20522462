/// <summary>
/// Listener told about a purchase: sent, its result, and the product movements it caused.
/// </summary>
public interface IPaymentHandler
{
	void SendTransaction(IAPProduct iapProduct);

	void ResultTransaction(IAPProduct iapProduct, TXN_RESULT result, string purchaseName, string paymentId, bool test = false);

	void ResultTransactionProductMovements(IAPProduct iapProduct, RewardsList rewards, int movementSourceTypeId, string movementSourceId);
}
