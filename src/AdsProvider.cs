/// <summary>
/// The rewarded-video networks the game shows through; settings name them per placement.
/// </summary>
public enum AdsProvider
{
    IronSource,
    GuruTraff
}
