/*
 * Keeps the live special events keyed by id, built from two sources. One is the saved event
 * progress read at startup. The other is the server's event list, which supplies start and end
 * dates. Event objects come from the special-event settings asset; the controller only chooses
 * which ones to hold and drives their Init, StartEvent, UpdateEvent and EndEvent calls from each
 * item's availability and end checks. Construction runs Init at once, which loads saves
 * synchronously and then requests the server list, whose reply merges dates and runs a start and
 * update pass.
 */
using System;
using Assets.Scripts.Core;
using UnityEngine;
using System.Collections.Generic;
using GS;
using GS.Models.Responses;
using Match3Engine;
using UnityEngine.SceneManagement;

public class EventController
{
    protected SpecialEventSettings m_Settings;
    /// <summary>
    /// Set by Clear so that the next Restart runs a full Init instead of re-initialising the items
    /// already held.
    /// </summary>
    protected bool             m_ReInit;
    protected Dictionary<string, EventItem> m_Events = new Dictionary<string, EventItem>();
    public Dictionary<string, EventItem> Events
    {
        get
        {
            return m_Events;
        }
    }

    public EventController()
    {
        Init();
    }

    public void Init()
    {
        // Any exception from loading or from the server request is logged and swallowed. Events
        // added before it stay in the dictionary.
        try
        {
            m_Settings = MonoSingleton<AssetBundlesLoader>.Instance.GetSpecialEventsSettings();
            if (m_Settings == null)
            {
                Debug.LogError("EventController init error, no settings loaded");
                return;
            }
        
            Load();
            ServerAPI.Events(HandleGotEvents);
        }   
        catch(Exception e)
        {
            Debug.LogException(e);
        }
    }
    
    public void Clear()
    {
        m_ReInit = true;
        m_Events.Clear();
    }

    public void Restart()
    {
        if (m_ReInit)
        {
            m_ReInit = false;
            // Load inserts with Dictionary.Add, so this rebuild relies on Clear having emptied
            // m_Events first.
            Init();
            return;
        }
        
        foreach (var e in m_Events)
        {
            if (!e.Value.IsAvailable())
                continue;
      
            e.Value.Init();
        }
    }

    public void StartEvents()
    {
        ShowSpecialEventNotificationOnLocation();
        foreach (var e in m_Events)
        {
            if (!e.Value.IsAvailable())
                continue;

            e.Value.StartEvent();
        }
    }
    
    public void UpdateEvents()
    {
        foreach (var e in m_Events)
        {
            var item = e.Value;
            // An ended item gets EndEvent on this and every later pass, since nothing here removes
            // it. An available item is started once and updated on later passes.
            if (item.IsEventEnd())
            {
                item.EndEvent();
            }
            else if (item.IsAvailable())
            {
                if (!item.IsStarted())
                {
                    item.StartEvent();
                }
                else
                {
                    item.UpdateEvent();
                }
            }
        }
        
        ShowSpecialEventNotificationOnLocation();
    }
    
    public void ShowSpecialEventNotificationOnLocation()
    {
        if(m_Events == null)
            return;
        
        string gameSceneName = "Level_scene";
        Scene activeScene = SceneManager.GetActiveScene();
        
        // Notifications are rebuilt only while the level scene is active; elsewhere the call does
        // nothing.
        if (!gameSceneName.Equals(activeScene.name)) return;

        var gameUi = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
        // The list is emptied and recreated each time, so repeated calls don't stack duplicate
        // notifications.
        gameUi.eventNotificationController.RemoveAllNotifications();
        
        foreach (var kvp in m_Events)
        {
            if(kvp.Value.IsAvailable())
                gameUi.eventNotificationController.CreateNotification(kvp.Value as SpecialEventItem);
        }
    }

    public EventItem GetByKey(string key)
    {
        if (m_Events.ContainsKey(key))
        {
            return m_Events[key];
        }
        return null;
    }

    public List<IMatch3TaskLogic> GetMatch3TaskLogics()
    {
        List<IMatch3TaskLogic> logics = new List<IMatch3TaskLogic>();
        foreach (var kvp in m_Events)
        {
            // Only started, available events of the SpecialEventItem type contribute, and only
            // when they carry a Match3TaskLogicEventPart.
            if (kvp.Value.IsStarted() && kvp.Value.IsAvailable() && kvp.Value is SpecialEventItem item)
            {
                Match3TaskLogicEventPart logic = item.GetPart<Match3TaskLogicEventPart>();
                if (logic)
                {
                    logics.Add(logic);
                }
            }
        }
        return logics;
    }

    public bool TryGetByKey(string key, out EventItem item) => m_Events.TryGetValue(key, out item);
    public bool HasEvent(string key) => m_Events.ContainsKey(key);

    #region Server Events
    
    private void HandleGotEvents(ServerError serverError, List<ResponseEvent> responseEvents)
    {
        // A server error is dropped silently. Events loaded from saves stay as they were, with no
        // extra start or update pass.
        if (serverError != null)
        {
            return;
        }
        
        AddEventsByResponse(responseEvents);
        
        StartEvents();
        UpdateEvents();
    }
    
    #endregion

    void Load()
    {
        EventData eventData = null;
        // Without a StorageController instance, eventData stays null and loading stops with an
        // error.
        if (StorageController.HasInstance)
        {
            var savesData = StorageController.Instance.SavesData;
            if (savesData == null)
            {
                Debug.LogError("EventController load error, no saves data");
                return;
            }

            eventData = savesData.eventData;
        }

        if (eventData == null)
        {
            Debug.LogError("EventController load error, no event data");
            return;
        }

        // Saved ids that are missing from the settings are left in the save untouched.
        for (int i = 0; i < eventData.events.Count; i++)
        {
            var eventSave = eventData.events[i];
            if (m_Settings.TryGetItem(eventSave.id, out var eventItem))
            {
                eventItem.Load(eventSave);
                if (!eventItem.IsEventEnd())
                {
                    m_Events.Add(eventSave.id, eventItem);

                    if (eventItem.IsAvailable())
                    {
                        eventItem.Init();
                    }
                }
                else
                {
                    eventItem.EndEvent();
                    eventData.events.Remove(eventSave);
                    // The ended save was removed from the list, so i steps back and the element
                    // that shifted into slot i is not skipped.
                    i--;
                }
            }
        }

        StartEvents();
    }

    void AddEventsByResponse(List<ResponseEvent> respEvents)
    {
        foreach (ResponseEvent eventResponse in respEvents)
        {
            long start  = eventResponse.Start;
            long finish = eventResponse.End;
            // Known events only have their dates replaced. Whether they have now ended is handled
            // by the UpdateEvents pass that HandleGotEvents runs next.
            if (m_Events.TryGetValue(eventResponse.Id, out var eventItem))
            {
                eventItem.StartDate = start;
                eventItem.EndDate   = finish;
            }
            else
            {
                if (m_Settings.TryGetItem(eventResponse.Id, out eventItem))
                {
                    eventItem.StartDate = start;
                    eventItem.EndDate   = finish;
                
                    // A new event that has already ended by the server's dates is not added at
                    // all.
                    if(eventItem.IsEventEnd())
                        continue;

                    m_Events.Add(eventResponse.Id, eventItem);

                    // Saved progress for a new event comes from local storage here, not from
                    // StorageController as in Load.
                    var userData = GlobalStorageController.Instance.LocalStorage.GetLocalSaves(false);
                    if (userData != null)
                    {
                        var eventData = userData.eventData.GetEventSave(eventResponse.Id);
                        if (eventData != null)
                        {
                            eventItem.Load(eventData);
                        }
                    }

                    // Dates are assigned again after Load, so the server's values are the ones
                    // kept whatever the saved state set.
                    eventItem.StartDate = start;
                    eventItem.EndDate   = finish;

                    if (eventItem.IsAvailable())
                    {
                        eventItem.Init();
                    }
                }
            }
        }
    }
}
