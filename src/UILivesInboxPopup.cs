/*
 * Shows the lives inbox. On open it clears the list, subscribes to the messages manager's
 * requests-ready event and starts receiving. On close it stops the manager, unsubscribes and
 * unpauses the main character's AI. Received requests fill the container, and each item's click is
 * routed to ItemClicked, which handles one mail, gift or request and closes the popup once the
 * container is empty. Process handles everything at once: it sends lives to every asker first,
 * then accepts gifts and mails and closes.
 */
using System;
using Assets.Scripts.Core;
using System.Collections.Generic;
using RanchoBlastAnalytics;
using UnityEngine;

public class UILivesInboxPopup : UIPopupWindow
{
    public UILivesInboxContainer RequestsContainer;

    public List<RequestInfo> Requests;

    [SerializeField] private GameObject _requestsBlock;
    [SerializeField] private GameObject _lostConnectionBlock;

    public static event Action<UIRequestItem> OnInboxItemClick;
    public static event Action<string> OnAcceptAllItems;

    /// <summary>
    /// Stores the list and opens with an empty callback. OpenWindow clears the container, so items
    /// appear only when requests arrive.
    /// </summary>
    public void OpenPopupCustom(List<RequestInfo> list)
    {
        Requests = list;
        
        OpenPopup(x => { });
    }
    
    protected override void CreateWindow()
    {
        base.CreateWindow();

        RequestsContainer.Init();
    }

    public override void OpenWindow()
    {
        base.OpenWindow();
        _lostConnectionBlock.SetActive(false);
        _requestsBlock.SetActive(true);
        RequestsContainer.ClearContainer();
        SimpleMonoSingleton<MessagesManager>.Instance.OnRequestsReady += OnGotRequests;
        SimpleMonoSingleton<MessagesManager>.Instance.StartMessagesReceiver();
        MonoSingleton<GameController>.Instance.PauseMainCharacterAI(true);
    }

    public override void CloseWindow()
    {
        // Only a shown window runs the close steps, so a second call does not stop, unsubscribe or
        // unpause again.
        if (CurrentWindowState != WindowState.Showed)
            return;
        
        SimpleMonoSingleton<MessagesManager>.Instance.StopAll();

        base.CloseWindow();

        SimpleMonoSingleton<MessagesManager>.Instance.OnRequestsReady -= OnGotRequests;
        MonoSingleton<GameController>.Instance.PauseMainCharacterAI(false);
    }

    void OnGotRequests(bool error, List<RequestInfo> requests)
    {
        // The lost-connection view appears only when the error comes with no requests. An error
        // that arrives with some requests still lists them.
        if (error && requests.Count == 0)
        {
            RequestsContainer.ClearContainer();
            _lostConnectionBlock.SetActive(true);
            _requestsBlock.SetActive(false);
            return;
        }
        
        Requests = requests;
        // Wires each item's click back to ItemClicked, which UIRequestItem.OnButtonClick then
        // invokes.
        Requests.ForEach(x => { x.OnItemClick = ItemClicked; });
        RequestsContainer.UpdateContainer(Requests);
    }

    void ItemClicked(UIRequestItem info)
    {
        EventHelper.SafeCall(OnInboxItemClick, info);
        if (info.Origin.Type == RequestInfo.RequestType.Mail)
        {
            var mail = MonoSingleton<GameController>.Instance.MailSystem.GetMailById(info.Origin.MailId);
            MonoSingleton<GameController>.Instance.ClaimMail(mail, instantMail: false);
            RequestsContainer.Remove(info);
            CheckForClose();
        }
        else if (info.Origin.Type == RequestInfo.RequestType.Gift)
        {
            // A gift is accepted and removed only while hearts are below the limit. Otherwise the
            // item stays and this popup gives way to the lives popup.
            if (MonoSingleton<GameController>.Instance.IsHeartsLimitReached() == false)
            {
                SimpleMonoSingleton<MessagesManager>.Instance.AcceptGift(new List<string> { info.Origin.Sender.Id });
                MonoSingleton<GameController>.Instance.AddHearts(1, CurrencySource.Gift);
                RequestsContainer.Remove(info);
                MonoSingleton<RanchoBlastAnalyticsController>.Instance.LivesReceived(1);
                CheckForClose();
            }
            else
            {
                CloseWindow();
                var popup = UIMainController.Instance.GetWindow<UILivesPopup>("LivesPopup");
                popup.OpenPopup(x => { });
            }
        }
        else
        {
            // Any other type is closed at the messages manager and removed without sending lives.
            SimpleMonoSingleton<MessagesManager>.Instance.CloseRequest(new List<string> { info.Origin.Sender.Id });
            RequestsContainer.Remove(info);
            CheckForClose();
        }
    }

    void CheckForClose()
    {
        if (RequestsContainer.GetAllItems().Count <= 0)
        {
            CloseWindow();
        }
    }

    public void Process()
    {
        var askers = new List<string>();
        RequestsContainer.Foreach(x =>
        {
            if (x.Origin.Type == RequestInfo.RequestType.Request)
                askers.Add(x.Origin.Sender.Id);
        });

        if (askers.Count > 0)
        {
            // AcceptAllGifts is passed as the send callback, so gifts and mails are handled only
            // after the send completes. Without askers, it runs at once.
            SimpleMonoSingleton<MessagesManager>.Instance.SendLives(askers, true, AcceptAllGifts);
            SimpleMonoSingleton<MessagesManager>.Instance.CloseRequest(askers);
        }
        else
            AcceptAllGifts();
    }

    private void AcceptAllGifts()
    {
        // Hearts are counted as they are added, and gifts past the limit are skipped. With three
        // gifts and room for two, addedHearts ends at 2 and the third gift is not accepted.
        int addedHearts = 0;
        
        RequestsContainer.Foreach(x =>
        {
            if (x.Origin.Type == RequestInfo.RequestType.Gift)
            {
                if (MonoSingleton<GameController>.Instance.IsHeartsLimitReached() == false)
                {
                    addedHearts++;
                    SimpleMonoSingleton<MessagesManager>.Instance.AcceptGift(new List<string> { x.Origin.Sender.Id });
                    MonoSingleton<GameController>.Instance.AddHearts(1, CurrencySource.Gift);
                }
            }
            else if (x.Origin.Type == RequestInfo.RequestType.Mail)
            {
                var mail = MonoSingleton<GameController>.Instance.MailSystem.GetMailById(x.Origin.MailId);
                // Mails that cannot be found by id are skipped.
                if(mail != null)
                    MonoSingleton<GameController>.Instance.ClaimMail(mail, instantMail: false);
            }
        });

        if (addedHearts > 0)
        {
            MonoSingleton<RanchoBlastAnalyticsController>.Instance.LivesReceived(addedHearts);
        }

        CloseWindow();

        EventHelper.SafeCall(OnAcceptAllItems, "MailOnGetInboxItem");

        // Opens the lives popup only when this pass added hearts and the limit is now reached.
        if (addedHearts > 0 && MonoSingleton<GameController>.Instance.IsHeartsLimitReached())
        {
            var popup = UIMainController.Instance.GetWindow<UILivesPopup>("LivesPopup");
            popup.OpenPopup(x => { });
        }
    }

    private void AcceptAllGiftsAndClose()
    {
        AcceptAllGifts();
        CloseWindow();
    }
}
