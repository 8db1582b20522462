/// <summary>
/// One rewarded-video network as AdvertisementManager drives it. Results come back through
/// AdvertisementManager.OnRewardedCompleted / OnRewardedFailed, not as return values.
/// </summary>
public interface IAdvertisement
{
    void Init();

    void SetSettings(AdvertisementSettings settings);

    void CacheVideo(PlayType playType);

    bool IsReadyByPlacement(PlayType playType);

    void Show(PlayType playType);
}
