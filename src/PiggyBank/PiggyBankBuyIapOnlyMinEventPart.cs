/*
 * Offers this purchase only while the piggy bank balance lies between StartValue and MaxValue,
 * both inclusive, and builds its reward from MinValue.
 */
namespace PiggyBank
{
	public class PiggyBankBuyIapOnlyMinEventPart : PiggyBankBuyIapEventPart
	{
		public override bool IsReadyToBuy
		{
			get { return PiggyBankEventItem.Balance >= StartValue && PiggyBankEventItem.Balance <= MaxValue; }
		}

		public override CoinsReward GetReward()
		{
			return new CoinsReward(MinValue, null);
		}
	}
}
