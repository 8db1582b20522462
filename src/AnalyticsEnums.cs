/// <summary>
/// Codes the analytics systems report as numbers: the network a user or a payment comes from, the
/// client, the bonus and the push service.
/// </summary>
public static class AnalyticsEnums
{
    /// <summary>
    /// Where a user account or a purchase comes from.
    /// </summary>
    public enum SNTypeEnum
    {
        FACEBOOK = 1,
        MOBILE_ANDROID = 2
    }

    public enum ClientType
    {
        MOBILE = 1
    }

    /// <summary>
    /// Network of a social login or subscription.
    /// </summary>
    public enum SnType
    {
        FACEBOOK = 1
    }

    public enum BonusType
    {
        DAILY_BONUS = 1
    }

    public enum PnType
    {
        UNDEFINED = 0,
        GCM = 1
    }
}
