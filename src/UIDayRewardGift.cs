/*
 * Displays the day gift's value as an "x"-prefixed count each time a new Origin is assigned.
 */
using UnityEngine;

public class UIDayRewardGift : UIBaseGift
{
    public override Gifts.GiftNode Origin
    {
        get
        {
            return origin;
        }
        set
        {
            origin = value;
            text.text = "x" + origin.Value;
        }
    }
}
