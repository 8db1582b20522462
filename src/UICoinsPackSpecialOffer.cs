/*
 * A special-offer popup that, after the base refresh, writes the amount of the offer's coins
 * reward into its text field.
 */
using UnityEngine;

public class UICoinsPackSpecialOffer : UISpecialOfferPopup
{
	[SerializeField]
	private TMPro.TMP_Text _coinsTextElement;

	public override void UpdateElements()
	{
		// Without offer data, only an error is logged and nothing is refreshed.
		if (_specialOfferSO == null)
		{
			Debug.LogError("[Offers error] _specialOfferSO is null!");
		}
		else
		{
			base.UpdateElements();
			CoinsReward coinsReward = _specialOffer.RewardsList.GetCoinsReward();
			_coinsTextElement.text = coinsReward.GetAmount().ToString();
		}
	}
}
