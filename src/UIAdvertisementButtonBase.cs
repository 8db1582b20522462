using UnityEngine;

/// <summary>
/// Base of the buttons that reward the player for watching an advert: subclasses react to the
/// advert's result (completed, failed, skipped) as the ad provider reports it.
/// </summary>
public class UIAdvertisementButtonBase : MonoBehaviour
{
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
