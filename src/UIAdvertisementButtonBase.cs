using UnityEngine;

/// <summary>
/// Base of the buttons that reward the player for watching an advert: a tap shows the place's
/// video, and subclasses react to the advert's result (completed, failed, skipped) as the ad
/// provider reports it.
/// </summary>
public class UIAdvertisementButtonBase : MonoBehaviour
{
    [SerializeField] private PlayType playType;

    public void OnAdsButtonClick()
    {
        MonoSingleton<AdvertisementManager>.Instance.ShowRewardedVideo(playType, AdsCompleted, AdsFailed);
    }

    protected virtual void AdsCompleted(AdsProvider eventSource)
    {
        Debug.LogFormat("Advert completed ({0})", eventSource);
    }

    protected virtual void AdsFailed(AdsProvider eventSource)
    {
        Debug.LogFormat("Advert failed ({0})", eventSource);
    }

    protected virtual void AdsSkipped(AdsProvider eventSource)
    {
        Debug.LogFormat("Advert skipped ({0})", eventSource);
    }
}
