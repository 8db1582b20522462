/*
 * Reward UI whose Origin setter sets its text to x and the count, so a count of 3 shows x3.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAdsRewardProduct : UIBaseProduct {
	public override Products.BaseProduct Origin {
		get { return origin;}
		set { 
			origin = value;

			if (text == null)
				return;

			text.text = "x" + origin.Count;
		}
	}
}
