/*
 * Ready to buy while the piggy bank balance lies between MinValue and MaxValue inclusive.
 */
using UnityEngine;

namespace PiggyBank
{
	public class PiggyBankBuyIapFromMinToMaxEventPart : PiggyBankBuyIapEventPart
	{
		public override bool IsReadyToBuy =>
			PiggyBankEventItem.Balance >= MinValue &&
			PiggyBankEventItem.Balance <= MaxValue;
	}
}
