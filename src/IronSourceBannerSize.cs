/*
 * Banner sizes run from BANNER at 1 to SMART_BANNER at 5, and one of them is marked obsolete.
 */
using System;

public enum IronSourceBannerSize
{
    BANNER = 1,
    LARGE_BANNER,
    RECTANGLE_BANNER,
    [Obsolete] TABLET_BANNER,
    SMART_BANNER
}
