/*
 * Each Origin assignment stores the product and, when a text exists, labels it like x3.
 */
using UnityEngine;

public class UIDayRewardProduct : UIBaseProduct
{
    public override Products.BaseProduct Origin
    {
        get
        {
            return origin;
        }
        set
        {
            origin = value;
            if (text == null)
                return;
            text.text = "x" + origin.Count;
        }
    }
}
