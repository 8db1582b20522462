/*
 * Shows a rewarded-ad entry in the quest journal when the advertisement manager reports the
 * journal placement ready, and passes the coin reward from the ad settings to the paired button
 * script. Init is the entry point: it always stores the reward and the journal window, returns
 * early if the time check fails, and then either shows the entry or asks the manager to cache a
 * video. Open and Close replay DOTween animations found on this GameObject. The button script
 * calls Close after a successful ad, and Close deactivates the object once its tween completes.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using DG.Tweening;

public class AdsQuestInJournal : MonoBehaviour
{
    [SerializeField] public UIAdvertisementButtonOnJournal buttonScript;
        
    private int rewardCois;
    [SerializeField] private GameObject CheatsButtonsAdsOnJournal;
    /// <summary>
    /// Set after the first time the entry is shown, so a later Init on a hidden entry replays the
    /// open animation.
    /// </summary>
    private bool isOnceShowed = false;
        
    [HideInInspector]
    public UIQuestJournalWindow journalRootScript;

    [SerializeField] private DOTweenAnimation _rootQuestItemCloseAnim;
    [SerializeField] private DOTweenAnimation _rootQuestItemOpenAnim;

    /// <summary>
    /// Lazy lookup: an empty serialized field is filled with the first DOTweenAnimation on this
    /// object whose id is "close", and the result is cached; it stays null if no component has that
    /// id.
    /// </summary>
    private DOTweenAnimation rootQuestItemCloseAnim
    { 
        get
        {
            if (_rootQuestItemCloseAnim == null)
            {
                _rootQuestItemCloseAnim = GetComponents<DOTweenAnimation>()
                    .FirstOrDefault(o => o.id == "close");
            }
            return _rootQuestItemCloseAnim;
        } 
    }
    private DOTweenAnimation rootQuestItemOpenAnim
    { 
        get
        {
            if (_rootQuestItemOpenAnim == null)
            {
                _rootQuestItemOpenAnim = GetComponents<DOTweenAnimation>()
                    .FirstOrDefault(o => o.id == "spawn");
            }
            return _rootQuestItemOpenAnim;
        } 
    }
        
    public void Init(UIQuestJournalWindow journalRootScript)
    {
        rewardCois = MonoSingleton<AdvertisementManager>.Instance.Settings.coinsJournal;
            
        this.journalRootScript = journalRootScript;
            
        if (!MonoSingleton<AdvertisementManager>.Instance.IsReadyByTime(PlayType.OnJournal)) return;
            
        if (MonoSingleton<AdvertisementManager>.Instance.IsReadyByType(PlayType.OnJournal, true))
        {
            // The open animation plays only when the entry is hidden now but was shown before; the
            // first show only activates the object.
            if (!gameObject.activeInHierarchy && isOnceShowed == true)
            {
                Open();
                buttonScript.Init(this, rewardCois, true);
            }
            else
            {
                buttonScript.Init(this, rewardCois);
            }

            gameObject.SetActive(true);
            // Moving it to the end of the parent's children draws it over its siblings and puts it
            // last in any layout.
            transform.SetAsLastSibling();
            isOnceShowed = true;
        }
        else
        {
            // With nothing ready to play, a video is requested so that a later Init can find the
            // placement ready.
            MonoSingleton<AdvertisementManager>.Instance.CacheVideoByType(AdsProvider.GuruTraff, PlayType.OnJournal);
        }
    }

    public void Open(System.Action action = null)
    {
        // DOTween's OnComplete replaces the tween's previous callback, so a call with no action
        // leaves any earlier callback attached.
        if (action != null)
            rootQuestItemOpenAnim.tween.OnComplete(() =>
            {
                action.Invoke();
            });
        rootQuestItemOpenAnim.tween.Restart();
    }

    public void Close()
    {
        rootQuestItemCloseAnim.tween.OnComplete(() =>
        {
            gameObject.SetActive(false);
        });
        rootQuestItemCloseAnim.tween.Restart();
    }
}
