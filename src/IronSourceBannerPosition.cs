/// <summary>
/// Banner positions numbered explicitly: TOP is 1 and BOTTOM is 2.
/// </summary>
public enum IronSourceBannerPosition
{
    TOP = 1,
    BOTTOM = 2
}
