/*
 * Loads special offers from the server when constructed and again on Reset, then builds them into
 * lookup tables and picks which offers to display. HandleOffersResponse passes the server list to
 * AddOffersByResponse. Offers without a group become plain offers. Grouped offers with segments
 * become mini packs, and grouped offers without segments become combined offers that gather the
 * packs sharing their group. Every query first checks whether the offers table exists, so callers
 * get null, an empty result or no action until a response has arrived. Selection keeps the
 * highest-priority offers available at a location and picks one of them at random.
 */
using Assets.Scripts.Core;
using Facebook.Unity;
using GS;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using GS.Models.Responses;

public class SpecialOffersController
{

    #region SPECIAL OFFERS
    /// <summary>
    /// Built by AddOffersByResponse and stays null until the first successful response;
    /// IsOffersReceived and every query method test this field for that reason.
    /// </summary>
    private Dictionary<string, SpecialOffer> _specialOffers;		// Key - unique id (not product key, but internal specialoffer key), value - special offer container
    private bool _isOfferShownOnDefaultLocation = false;
    /// <summary>
    /// Snapshot of the timed offers taken when a response is processed, so UpdateTimedOffers does
    /// not have to filter the whole table on each call.
    /// </summary>
    private SpecialOffer[] _timedOffersArray;
    private Dictionary<string, OfferSegment> _segments;
    private List<SpecialOfferMiniPack> _combinedPacks;
    private List<CombinedSpecialOffer> _combinedOffers;
    protected int pauseTime;

    private UIEventsArgs _cachedUIEventAtgs = new UIEventsArgs() { eventType = UIEventType.OffersExpired }; // Use cached variable to reduce GC allocations
    /// <summary>
    /// Orders store offers before GetStoreSpecialOffersByLocation returns them.
    /// </summary>
    private IComparer<SpecialOffer> _comparer = new SpecialOffersComparer();

    public SpecialOffersController()
    {
        ServerAPI.Offers(HandleOffersResponse);
    }

    public bool IsOffersReceived()
    {
        return _specialOffers != null;
    }

    /// <summary>
    /// Uses the dictionary indexer directly, so an unknown key throws KeyNotFoundException, unlike
    /// GetSegmentById, which returns null.
    /// </summary>
    public SpecialOffer GetByKey(string key)
    {
        return _specialOffers[key];
    }

    public OfferSegment GetSegmentById(string id)
    {
        return _segments.ContainsKey(id) ? _segments[id] : null;
    }

    public void UpdateSpecialOfferNotificationOnDefaultLocation()
    {
        // Hides the sale notification whenever ShowSpecialOfferOnLocation shows no notification
        // item, for example outside the level scene or while an offer window is open.
        bool notificationShown = ShowSpecialOfferOnLocation();
        if (!notificationShown)
        {
            UIGameWindow gameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
            if (gameWindow != null)
            {
                gameWindow.notificationsPanel.saleNotificationContainer.HideNotification();
            }
        }
    }

    public void ShowRandomSpecialOffer(SpecialOfferLocation location)
    {
        if (_specialOffers == null)
        {
            return;
        }
        SpecialOffer offer = GetOfferWithHighestPriority(location);
        if (offer != null)
        {
            ShowSpecialOffer(offer);
        }
    }

    /// <summary>
    /// Offers placed exactly in the Bank location open the bank popup instead of their own asset
    /// popup, and only when a popup can be opened at that moment. In both branches the view is
    /// recorded only after something is actually opened.
    /// </summary>
    public void ShowSpecialOffer(SpecialOffer offer)
    {
        if (offer.LocationFlags == SpecialOfferLocation.Bank)
        {
            if (!UIMainController.CanSafelyOpenPopup())
            {
                return;
            }
            UIBankPopup bankPopup = UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup");
            if (bankPopup != null)
            {
                bankPopup.OpenWindow();
                StorageController.Instance.IAPHistory.AddOfferView(offer);
            }
        }
        else
        {
            // GetOfferSO may return null when the offer has no asset name; nothing is shown or
            // recorded then.
            SpecialOfferSO so = offer.GetOfferSO();
            if (so == null)
            {
                return;
            }
            so.ShowPopup(offer);
            StorageController.Instance.IAPHistory.AddOfferView(offer);
        }
    }

    
    public StoreSpecialOffer GetStoreSpecialOfferByLocation(SpecialOfferLocation location)
    {
        if (_specialOffers == null)
        {
            return null;
        }
        SpecialOffer offer = GetOfferWithHighestPriority(location);
        return offer as StoreSpecialOffer;
    }

    public SpecialOffer[] GetStoreSpecialOffersByLocation(SpecialOfferLocation location)
    {
        if (_specialOffers == null)
        {
            return null;
        }
        // Unlike GetStoreSpecialOfferByLocation, this keeps every offer available at the location,
        // not only those with the top priority.
        StoreSpecialOffer[] offers = _specialOffers.Values.Where(x => x.IsAvailableOnLocation(location)).Select(x => x as StoreSpecialOffer).ToArray();
        Array.Sort(offers, _comparer);

        return offers;
    }

    public StoreSpecialOffer GetBankSpecialOffer(string originalProductKey)
    {
        if (_specialOffers == null)
        {
            return null;
        }
        // Returns the first store offer that replaces the given product key and is available in
        // the bank; see IsSpecialOfferForBankPopup.
        SpecialOffer specialOffer = _specialOffers.Values.FirstOrDefault(x => IsSpecialOfferForBankPopup(x, originalProductKey));
        return specialOffer as StoreSpecialOffer;
    }

    /// <summary>
    /// Yields every purchasable product: each store offer itself, plus every store mini pack
    /// attached to a combined offer. All segment packs are included, not only those matching the
    /// offer's location. Because this is an iterator, the null check runs when enumeration starts,
    /// not when the method is called.
    /// </summary>
    public IEnumerable<ISpecialOfferProduct> GetSpecialOffersProducts()
    {
        if (_specialOffers == null)
        {
            yield break;
        }
        foreach (var specialOffer in _specialOffers.Values)
        {
            StoreSpecialOffer offer = specialOffer as StoreSpecialOffer;
            if(offer != null)
            {
                yield return offer;
            }
            CombinedSpecialOffer groupSpecialOffer = specialOffer as CombinedSpecialOffer;
            if(groupSpecialOffer != null)
            {
                foreach(var pack in groupSpecialOffer.allSegmentsPacks)
                {
                    StoreSpecialOfferMiniPack storeMiniPack = pack as StoreSpecialOfferMiniPack;
                    if (storeMiniPack != null)
                    {
                        yield return storeMiniPack;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Gets the SO preset of the offer by its asset name.
    /// </summary>
    /// <param name="offer">Special offer whose SO preset is loaded</param>
    /// <returns>SO instance if exist and null otherwise</returns>
    public static SpecialOfferSO GetSpecialOfferSO(SpecialOffer offer)
    {
        string assetName = offer.AssetName;
        if(string.IsNullOrEmpty(assetName))
        {
            return null;
        }
        return AssetBundlesLoader.Instance.GetBundleAssetByName<SpecialOfferSO>("uibundle", assetName, true);
    }
    
    public void ReportSpecialOfferWindowStateChange(bool isOpen)
    {
        // While this flag is true, ShowSpecialOfferOnLocation refuses to show anything, so
        // notifications and popups do not appear over an open offer window.
        _isOfferShownOnDefaultLocation = isOpen;
        if (!isOpen)
        {
            // On close the notification is refreshed so that it reflects the current offers.
            UpdateSpecialOfferNotificationOnDefaultLocation();
        }
    }

    public void UpdateTimedOffers()
    {
        if (_timedOffersArray != null)
        {
            bool isOffersExpired = false;
            // Each expired timed offer triggers its own notification refresh, but open windows
            // receive only one OffersExpired event per call.
            for (int i = 0; i < _timedOffersArray.Length; i++)
            {
                if (_timedOffersArray[i].Expired)
                {
                    isOffersExpired = true;
                    OnTimedOfferExpired(_timedOffersArray[i]);
                }
            }
            if (isOffersExpired)
            {
                UIMainController.Instance.NotifyActiveWindows(_cachedUIEventAtgs);
            }
        }
    }

    /// <summary>
    /// Rebuilds all tables from scratch, so an offer missing from a later response disappears.
    /// Segments are built first so that they exist before any offer is created.
    /// </summary>
    private void AddOffersByResponse(List<ResponseOffer> responseOffers)
    {
        _specialOffers = new Dictionary<string, SpecialOffer>();
        _combinedOffers = new List<CombinedSpecialOffer>();
        _combinedPacks = new List<SpecialOfferMiniPack>();
        _segments = new Dictionary<string, OfferSegment>();

        //Generate Segments
        foreach (var responseOffer in responseOffers)
        {
            for (int i = 0; i < responseOffer.Segments.Count(); i++)
            {
                // A segment listed by several offers is created once; the first occurrence is
                // kept.
                if (!_segments.ContainsKey(responseOffer.Segments[i].Id))
                {
                    OfferSegment newSegment = OfferSegment.CreateSegmentByResponse(responseOffer.Segments[i]);
                    _segments.Add(newSegment.Id, newSegment);
                }
            }
        }
        //Generate OffersList
        foreach (var responseOffer in responseOffers)
        {
            //Default special offer
            if (string.IsNullOrEmpty(responseOffer.Group))
            {
                SpecialOffer newSO = SpecialOffer.CreateSpecialOfferByResponse(responseOffer);
                // Dictionary.Add throws when two offers share an Id.
                _specialOffers.Add(newSO.Id, newSO);
                continue;
            }
            //Pack
            if (responseOffer.Segments.Count > 0)
            {
                // Mini packs are kept out of _specialOffers. They become reachable only through
                // the combined offer of their group.
                SpecialOfferMiniPack newPack = SpecialOfferMiniPack.CreateSpecialOfferByResponse(responseOffer);
                _combinedPacks.Add(newPack);
            }
            else
            {
                //Not pack
                SpecialOffer newSO = SpecialOffer.CreateCombineSpecialOfferByResponse(responseOffer);
                _specialOffers.Add(newSO.Id, newSO);
                _combinedOffers.Add(newSO as CombinedSpecialOffer);
            }
        }
        // Runs after the table is filled and before packs are attached. Only plain and combined
        // offers can be timed offers; mini packs are never checked for expiry.
        CreateTimedOffersList();
        foreach (CombinedSpecialOffer offer in _combinedOffers)
        {
            foreach (SpecialOfferMiniPack pack in _combinedPacks)
            {
                // Every pack of the same group is added as a segments pack. It is added as a mini
                // pack only if it is available at the combined offer's locations. For example, a
                // group holding two packs, one of which does not match the offer's locations, ends
                // with two segments packs and one mini pack.
                if (pack.Group == offer.Group)
                {
                    offer.AddSegmentsPack(pack);
                    if (pack.IsAvailableOnLocation(offer.LocationFlags))
                    {
                        offer.AddMiniPack(pack);
                    }
                }
            }
        }
    }

    private void HandleOffersResponse(ServerError serverError, List<ResponseOffer> responseOffers)
    {
        // On an error or an empty payload, the previous tables stay in place (null on the first
        // load), and IapController is not asked to read offers.
        if ((serverError == null) && (responseOffers != null))
        {
            AddOffersByResponse(responseOffers);
            IapController.Instance.ReadSpecialOffers();
        }

        // These steps run whether or not the request succeeded, so the payment system is
        // initialized even when no offers were loaded.
        UpdateSpecialOfferNotificationOnDefaultLocation();
        IapController.Instance.IsSpecialOfferHandleResponse = true;
        IapController.Instance.InitializePaymentSystem();
    }

    private bool IsSpecialOfferForBankPopup(SpecialOffer specialOffer, string originalProductKey)
    {
        StoreSpecialOffer soAsStoreOffer = specialOffer as StoreSpecialOffer;
        if (soAsStoreOffer != null)
        {
            // Requires both a matching previous product key and availability in the bank; a
            // non-store offer never matches.
            return originalProductKey.Equals(soAsStoreOffer.PreviousProductKey) && soAsStoreOffer.IsAvailableOnLocation(SpecialOfferLocation.Bank);
        }

        return false;
    }

    /// <summary>
    /// Fills the sale notification panel and possibly opens one timed offer popup. It returns true
    /// only when at least one notification item was shown.
    /// </summary>
    private bool ShowSpecialOfferOnLocation()
    {
        if (_specialOffers == null)
        {
            return false;
        }
        
        //Check is level scene
        string levelScene = "Level_scene";
        var currentScene = SceneLoader.GetActiveScene();
        if (!levelScene.Equals(currentScene.name))
        {
            return false;
        }

        if (_isOfferShownOnDefaultLocation)
        {
            return false;
        }

        SpecialOfferLocation location = SpecialOfferLocation.All;

        if (_specialOffers != null)
        {
            LogDebugInfo("Special offers count: " + _specialOffers.Count);
        }
        else
        {
            LogDebugInfo("Special offers count not found");
        }

        // Get offers from all packs to show them in notification panel at the same time
        SpecialOffer[] offers = GetOffersWithHighestPriority(location);

        UIGameWindow gameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
        bool isOffersShown = false;

        // The container is cleared before refilling so that offers which have expired or changed
        // are not left behind.
        gameWindow.notificationsPanel.saleNotificationContainer.Clear();
        foreach (SpecialOffer offer in offers)
        {
            if (offer != null)
            {
                SpecialOfferSO so = GetSpecialOfferSO(offer);
                if (so != null)
                {
                    so.ShowNotificationItem(offer);
                    isOffersShown = true;
                }
            }
        }

        // Show not viewed timed offer
        SpecialOffer notViewedOffer = GetOfferWithHighestPriority(location, x => !StorageController.Instance.IAPHistory.IsOfferViewed(x) && x.IsTimedOffer());
        // Only the top-priority offers are considered, so a lower-priority offer that has not been
        // viewed is not chosen here. The view is recorded before the popup opens, so the same
        // timed offer is not shown again by a later call.
        if (notViewedOffer != null)
        {
            StorageController.Instance.IAPHistory.AddOfferView(notViewedOffer);

            UISceneLoadingScreen loadingScreen = UIMainController.Instance.GetWindow<UISceneLoadingScreen>("SceneLoadingScreen");
            // If the loading screen is still visible, the popup waits for it to close. The handler
            // unsubscribes itself after it has fired once.
            if (loadingScreen.CurrentWindowState == UIBaseWindow.WindowState.Closed)
            {
                ShowSpecialOffer(notViewedOffer);
            } else
            {
                Action<UIBaseWindow.WindowState> onLoadingScreenStateChanged = null;
                onLoadingScreenStateChanged = (UIBaseWindow.WindowState state) => {
                    if (state == UIBaseWindow.WindowState.Closed)
                    {
                        ShowSpecialOffer(notViewedOffer);
                        loadingScreen.OnCurrentWindowState -= onLoadingScreenStateChanged;
                    }
                };
                loadingScreen.OnCurrentWindowState += onLoadingScreenStateChanged;
            }
        }

        return isOffersShown;
    }

    public void LogDebugInfo(string s, bool alsoLogCount = true)
    {
        // Logging happens only when the DebugSpecialOffers general setting is on.
        if (!ResourceManager.GetGeneralSettings().DebugSpecialOffers)
        {
            return;
        }
        Debug.Log(string.Format("<color=red>[OFFERS]</color> {0}", s));
        if (alsoLogCount)
        {
            Debug.Log("<color=red>[OFFERS]</color> Special offers count: " + _specialOffers.Count);
        }
    }

    // If there is more than one suitable option, this function will return a random offer with maximum priority
    private SpecialOffer GetOfferWithHighestPriority(SpecialOfferLocation location, Func<SpecialOffer, bool> predicate = null)
    {
        SpecialOffer[] result = GetOffersWithHighestPriority(location);

        if (result == null || result.Length == 0)
        {
            return null;
        }

        // The predicate filters only the top-priority set. If none of those offers passes, the
        // result is null even when lower-priority offers would pass.
        if (predicate != null)
        {
            result = result.Where(predicate).ToArray();
        }

        // Random.Range with int arguments excludes the upper bound, so any index from 0 to Length
        // minus 1 can be picked.
        return result.Length == 0 ? null : result[UnityEngine.Random.Range(0, result.Length)];
    }

    private SpecialOffer[] GetOffersWithHighestPriority(SpecialOfferLocation location)
    {
        if (_specialOffers == null)
        {
            Debug.LogError("[Offers error] _specialOffers is null!");
            return null;
        }

        // Returns an empty array when no offer matches the location, and null only before offers
        // are loaded.
        SpecialOffer[] offersWithSpecificLocation = _specialOffers.Values.Where(x => x.IsAvailableOnLocation(location)).ToArray();
        if (offersWithSpecificLocation.Length > 0)
        {
            // For example, priorities 3, 5 and 5 leave the two offers with priority 5.
            int maxPriority = offersWithSpecificLocation.Max(x => x.Priority);
            offersWithSpecificLocation = offersWithSpecificLocation.Where(x => x.Priority == maxPriority).ToArray();
        }

        return offersWithSpecificLocation;
    }

    private void CreateTimedOffersList()
    {
        if (_specialOffers == null)
        {
            return;
        }
        _timedOffersArray = _specialOffers.Values.Where(x => x.IsTimedOffer()).ToArray();
    }

    private void OnTimedOfferExpired(SpecialOffer so)
    {
        // Hide notification when offer expired
        UpdateSpecialOfferNotificationOnDefaultLocation();
        UnityEngine.Debug.Log("OFFER EXPIRED " + so.Id);
    }

    public void Reset()
    {
        // Starts a new request; the tables are replaced only when the new response succeeds.
        ServerAPI.Offers(HandleOffersResponse);
    }

    #endregion

}
