using System.Collections.Generic;
using Facebook.Unity;

/// <summary>
/// Reports paid purchases to Facebook's app events, with the product and how many deposits the
/// player had made before this one.
/// </summary>
public class FacebookAnalyticsController : MonoSingleton<FacebookAnalyticsController>
{
    public void TrackPurchaseEvent(string productKey, float price, string currency, int depositsCount)
    {
        var parameters = new Dictionary<string, object>
        {
            { "fb_content_id", productKey },
            { "deposits_count", depositsCount }
        };
        FB.LogPurchase(price, currency, parameters);
    }
}
