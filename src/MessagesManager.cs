/*
 * Tracks incoming Facebook lives requests and gifts and reports their counts to open UI windows.
 * Init keeps the object across scene loads and takes the access token now or on a later successful
 * login. Server check data overwrites the counters directly. StartMessagesReceiver rebuilds the
 * incoming list from mail ids, then, after an internet and authorization check, fetches gifts and
 * requests from the server. Known friends' items join the list, and unknown senders' items are
 * closed or accepted on the server. OnGetResponseFromServer recounts the list and raises
 * OnRequestsReady.
 */
using System.Collections.Generic;
using RanchoBlastAnalytics;
using UnityEngine;
using UnityEngine.Events;
using System;
using System.Linq;
using Facebook.Unity;
using Assets.Scripts.Quests;
using GS;
using GS.Models.Requests;
using GS.Models.Responses;
using Newtonsoft.Json;

public class MessagesManager : SimpleMonoSingleton<MessagesManager>
{
    public int RequestsCount { get; private set; }
    public int GiftsCount { get; private set; }

    bool _receiverIsStarted = false;
    private float _receiverTimer;
    private string _fbToken = null;
    private int _responsesCount = 0;

    public UnityAction<bool, List<RequestInfo>> OnRequestsReady;

    private List<RequestInfo> _allIncomingRequests;

    /// <summary>
    /// One args instance is reused for every notification; only its count changes between calls.
    /// </summary>
    private UIEventsMessagesArgs _cachedUIEventMessagesArgs = new UIEventsMessagesArgs() { eventType = UIEventType.MessagesCounterUpdated };

    public void Init()
    {
        DontDestroyOnLoad(gameObject);
        if (FacebookActions.IsFacebookLoggedIn())
        {
            _fbToken = AccessToken.CurrentAccessToken.TokenString;
        }
        else
        {
            FacebookActions.OnFbLogin += OnFbLogin;
        }
    }

    void Start()
    {
        GameServer.Instance.OnGetServerCheckData += OnGetCheckServerDataHandler;        
    }

    void OnDestroy()
    {
        FacebookActions.OnFbLogin -= OnFbLogin;
        if (GameServer.HasInstance)
        {
            GameServer.Instance.OnGetServerCheckData -= OnGetCheckServerDataHandler;
        }
    }


    private void OnGetCheckServerDataHandler(ResponseCheck data)
    {
        RequestsCount = data.RequestsCount;
        GiftsCount = data.GiftsCount;
        // Windows receive the sum of requests and gifts reported by the server check.
        NotifyActiveWindowsAboutRequests(RequestsCount + GiftsCount);
    }

    private void NotifyActiveWindowsAboutRequests(int count)
    {
        _cachedUIEventMessagesArgs.count = count;
        UIMainController.Instance.NotifyActiveWindows(_cachedUIEventMessagesArgs);
    }

    public void OnFbLogin(bool succes)
    {
        if (succes)
        {
            _fbToken = AccessToken.CurrentAccessToken.TokenString;
        }
    }

    public void StartMessagesReceiver()
    {
        ReceiveMessages();
    }

    public void AskLives(List<string> to, Action callBack = null)
    {
        // FbRequestCallBack is a single field, so this replaces any callback left by an earlier
        // AskLives or SendLives call.
        FacebookActions.FbRequestCallBack = success =>
        {
            if (success)
            {
                RequestFbGiftsSend data = new RequestFbGiftsSend()
                {
                    Requests = true,
                    To = to,
                };
                ServerAPI.FbGiftsSend(data, null);
                if(callBack != null) callBack();
                if(RanchoBlastAnalyticsController.HasInstance)
                    RanchoBlastAnalyticsController.Instance.TrackAskLives(to.Count, FacebookActions.IsFacebookLoggedIn() ? FacebookActions.FriendsCounts : -1, GiftsCount);
            }
        };
        FacebookActions.FacebookAskLives(to);
    }

    public void SendLives(List<string> to, bool byRequest = false, Action callBack = null)
    {
        // An empty recipient list returns before any dialog opens, so callBack never runs.
        if (to.Count == 0)
            return;

        FacebookActions.FbRequestCallBack = success =>
        {
            if (success)
            {
                RequestFbGiftsSend data = new RequestFbGiftsSend()
                {
                    Requests = false,
                    To = to,
                };
                ServerAPI.FbGiftsSend(data, null);
                if(callBack != null) callBack();
                if(RanchoBlastAnalyticsController.HasInstance)
                    RanchoBlastAnalyticsController.Instance.TrackSendLives(to.Count, FacebookActions.IsFacebookLoggedIn() ? FacebookActions.FriendsCounts : -1);
            }
        };
        FacebookActions.FacebookSendLives(to);

    }

    public void AcceptGift(List<string> senders)
    {
        foreach (string sender in senders)
        {
            // Requires ReceiveMessages to have run, since only it creates _allIncomingRequests;
            // each sender removes at most one matching gift entry.
            RequestInfo requestInfo = _allIncomingRequests.FirstOrDefault(o => o.Type == RequestInfo.RequestType.Gift && o.Sender.Id == sender);
            if (requestInfo != null) _allIncomingRequests.Remove(requestInfo);
        }

        // Windows get the remaining list count, requests and gifts together, and the server is
        // told about every sender even when none matched locally.
        NotifyActiveWindowsAboutRequests(_allIncomingRequests.Count);

        RequestFbGiftsAccept data = new RequestFbGiftsAccept
        {
            From = senders,
            Requests = false
        };
        ServerAPI.FbGiftsAccept(data, null);
    }

    public void CloseRequest(List<string> askers)
    {
        foreach (string asker in askers)
        {
            RequestInfo requestInfo = _allIncomingRequests.FirstOrDefault(o => o.Type == RequestInfo.RequestType.Request && o.Sender.Id == asker);
            if (requestInfo != null) _allIncomingRequests.Remove(requestInfo);
        }

        NotifyActiveWindowsAboutRequests(_allIncomingRequests.Count);

        RequestFbGiftsAccept data = new RequestFbGiftsAccept
        {
            From = askers,
            Requests = true
        };
        ServerAPI.FbGiftsAccept(data, null);
    }

    private void ReceiveMessages()
    {
        // The list is rebuilt from scratch on each call, dropping entries from earlier fetches.
        _allIncomingRequests = new List<RequestInfo>();

        var mailIds = GameController.Instance.GetMailIds();

        foreach (var mailId in mailIds)
        {
            RequestInfo info = new RequestInfo(mailId);
            _allIncomingRequests.Add(info);
        }

        if (_allIncomingRequests.Count > 0)
            OnGetResponseFromServer(true);

        // The flag blocks overlapping fetches; it is cleared on every exit path: no internet, not
        // authorized, or inside the FbGifts callback.
        if (!isCheckFacebookStarted)
        {
            isCheckFacebookStarted = true;
            NetworkUtilities.CheckInternetConnection(res =>
            {
                if (res)
                {
                    if (GameServer.Instance.CurrentAccount.IsAuthorized)
                    {
                        TryReceiveFacebookMassages();
                    }
                    else
                    {
                        isCheckFacebookStarted = false;
                        OnGetResponseFromServer(true);
                    }
                }
                else
                {
                    isCheckFacebookStarted = false;
                    OnGetResponseFromServer(true);
                }
            }, 5);
        }
    }

    bool isCheckFacebookStarted = false;

    public void StopAll()
    {
        StopAllCoroutines();
    }

    void TryReceiveFacebookMassages()
    {
        ServerAPI.FbGifts((error, gifts) =>
        {
            isCheckFacebookStarted = false;

            // On a server error the list is reported as it stands, with the error flag true.
            if (error != null)
            {
                OnGetResponseFromServer(true);
                return;
            }

            // Requests are handled before gifts; each CloseRequest or AcceptGift call also
            // notifies windows before the final report.
            var requestsToRemove = GetItemsToRemove(gifts.Requests, RequestInfo.RequestType.Request);
            if(requestsToRemove.Count > 0)
                CloseRequest(requestsToRemove);

            var giftsToRemove = GetItemsToRemove(gifts.Gifts, RequestInfo.RequestType.Gift);
            if(giftsToRemove.Count > 0)
                AcceptGift(giftsToRemove);

            OnGetResponseFromServer(false);
        });
    }

    private List<string> GetItemsToRemove(List<FbGIftItem> items, RequestInfo.RequestType type)
    {
        List<string> itemsToRemove = new List<string>();
        foreach (var typedItem in items)
        {
            // Example: gifts from a known friend A and an unknown id B add an entry for A and
            // return B, which AcceptGift then accepts on the server.
            var friendInfo = FacebookActions.GetUserDataById(typedItem.FbId);
            if (friendInfo == null)
            {
                itemsToRemove.Add(typedItem.FbId);
                continue;
            }

            RequestInfo info = new RequestInfo(friendInfo, type, 1);
            _allIncomingRequests.Add(info);
        }
        
        return itemsToRemove;
    }

    private void OnGetResponseFromServer(bool error)
    {
        // Counters are recomputed from the list by type, replacing values set from server check
        // data.
        RequestsCount = 0;
        GiftsCount = 0;
        _allIncomingRequests.ForEach(x =>
        {
            if (x.Type == RequestInfo.RequestType.Request) RequestsCount++;
            if (x.Type == RequestInfo.RequestType.Gift) GiftsCount++;
        });

        if (OnRequestsReady != null)
            OnRequestsReady(error, _allIncomingRequests);
    }
}
