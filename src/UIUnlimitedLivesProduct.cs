/*
 * Shows the remaining unlimited-lives time for the product count each time Origin is set;
 * UpdateText can be called again to refresh it and does nothing without a text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIUnlimitedLivesProduct : UIBaseProduct
{
    public override Products.BaseProduct Origin
    {
        get
        {
            return base.Origin;
        }
        set
        {
            base.Origin = value;
            UpdateText();
        }
    }

    public void UpdateText()
    {
        if (text == null)
        {
            return;
        }

        text.text = UnlimitedLivesReward.GetLeftTime(Origin.Count);
    }
}
