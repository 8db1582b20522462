/*
 * Labels the reward like +3 after the base setter runs, hiding the text when the count is 1 or
 * less.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMatch3RewardProduct : UIBaseProduct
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
            if (text != null)
            {
                text.gameObject.SetActive(origin.Count > 1);
                text.text = '+' + origin.Count.ToString();
            }
        }
    }
}
