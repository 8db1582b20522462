/*
 * Writes the count label whenever Origin is set, for example x5; infinite-lives sources show
 * remaining time and buff sources a localized minutes format instead. It sets the field directly
 * rather than through the base setter, and with no text only stores the origin.
 */
using Products;
using UnityEngine;
using UnityEngine.UI;

public class UIChestProduct : UIBaseProduct
{
    public CanvasGroup canvasGroup;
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
            if (origin is Product && ((Product)origin).Source is InfinityLivesSource)
            {
                text.text = UnlimitedLivesReward.GetLeftTime(origin.Count);
            }

            if (origin is Product && ((Product)origin).Source is BuffSource)
            {
                text.text = string.Format(Language.Get("TimerFormat.OnlyMinutes", "Common"), origin.Count);
			}
        }
    }
}
