/*
 * Fills a reward row with an icon and amount text chosen by the reward's runtime type. Types it
 * does not recognize keep a null icon and the "x" amount.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBaseReward : MonoBehaviour
{
	public Image RewardIcon;
	public TMPro.TMP_Text RewardAmount;
	public RectTransform IconPos;

	public BaseReward BaseReward { get; private set; }
	public void Set(BaseReward reward)
	{
		BaseReward = reward;
		string name = string.Empty;
		Sprite icon = null;
		string rewardAmountStr = string.Empty;

		rewardAmountStr = "x" + reward.GetAmount().ToString();

		if (reward is CoinsReward)
		{
			icon = GameIconsSettings.Asset.CurrencyIcons[SoftCurrencyType.Coins];
		}
		else if (reward is BoosterReward)
		{
		    // A lookup error is swallowed, for example when the booster type is missing from the
		    // icon table. The icon then stays null.
		    try
		    {
		        icon = GameIconsSettings.Asset.BoosterIcons[(reward as BoosterReward).BoosterType];
            }
		    catch { }
        }
		else if (reward is UnlimitedLivesReward)
		{
			icon = GameIconsSettings.Asset.UlimitedLifes;
			// Lives show minutes instead: an amount of 30 becomes "30 min" rather than "x30".
			rewardAmountStr = reward.GetAmount().ToString() + " min";
		}

		if (RewardIcon != null)
		{
			RewardIcon.sprite = icon;
		}
		if (RewardAmount != null)
		{
			RewardAmount.text = rewardAmountStr;
		}
	}
}
