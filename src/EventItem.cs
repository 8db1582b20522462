/*
 * Defines an event asset, created from the asset menu, that holds its runtime state in
 * non-serialized fields: whether it is initialized and started, and its start and end times. That
 * state moves through EventData.SEvent records: Load copies a record in, Save writes one out, and
 * GetSaveData keeps one record per instance. StartEvent, UpdateEvent and EndEvent each run Init
 * first if it has not run, so callers need no separate init step. UpdateEvent then calls the
 * OnUpdateEvent subscribers. The availability and end checks compare StartDate and EndDate with
 * DateTimeUtils.GetCurrentTime.
 */
using System;
using System.Diagnostics;
using System.Threading;
using Assets.Scripts.Cutscene;
using UnityEngine;

/// <summary>
/// Carries the previous and the new value of something that changed; it adds only these two
/// properties to its empty base.
/// </summary>
public class ValueChangedArgs<T> : GameEventArgs
{
    #region Properties
    public T Old { get; set; }
    public T New { get; set; }
    #endregion
}

public class GameEventArgs
{
    #region Constructor
    public GameEventArgs()
    {
    }
    #endregion
}

[CreateAssetMenu(menuName = "SpecialEvent/EventItem")]
public class EventItem : Node
{
    #region Fields
	/// <summary>
	/// Identifier that Save copies into the record; Load does not read it back.
	/// </summary>
	public string id;

    /// <summary>
    /// The state fields below are NonSerialized, so Unity does not keep them in the asset;
    /// StartDate, EndDate and Started come back only through Load.
    /// </summary>
    [NonSerialized]
    private bool m_Inited;
    [NonSerialized]
    private bool m_Started;
    [NonSerialized]
    private bool m_Busy;
    [NonSerialized]
    private long m_StartDate;
    [NonSerialized]
    private long m_EndDate;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Action m_OnUpdateEvent;
    /// <summary>
    /// Cache behind GetSaveData, created on the first request and reused after that.
    /// </summary>
    [NonSerialized]
    private EventData.SEvent m_SaveEventData;
    public string popupName;
    public AssetBundleGameObject notificationObject;
    public NotificationAnchor anchor;
    #endregion

    #region Events
    public event Action OnUpdateEvent
    {
        add
        {
            // Lock-free subscribe: read the current delegate, build a combined one, and store it
            // only if the field still holds what was read. If another thread replaced it in
            // between, CompareExchange returns the newer value and the loop retries with it.
            Action action = m_OnUpdateEvent;
            Action action2;
            do
            {
                action2 = action;
                action = Interlocked.CompareExchange(ref m_OnUpdateEvent, (Action)Delegate.Combine(action2, value), action);
            }
            while ((object)action != action2);
        }
        remove
        {
            // Same retry loop as add, using Delegate.Remove; removing a handler that is not
            // subscribed leaves the delegate unchanged.
            Action action = m_OnUpdateEvent;
            Action action2;
            do
            {
                action2 = action;
                action = Interlocked.CompareExchange(ref m_OnUpdateEvent, (Action)Delegate.Remove(action2, value), action);
            }
            while ((object)action != action2);
        }
    }
    #endregion

    #region Properties

    public bool Inited
    {
        get
        {
            return this.m_Inited;
        }
        protected set
        {
            this.m_Inited = value;
        }
    }
    public bool Started
    {
        get
        {
            return this.m_Started;
        }
        protected set
        {
            this.m_Started = value;
        }
    }
    public bool Busy
    {
        get
        {
            return this.m_Busy;
        }
        protected set
        {
            this.m_Busy = value;
        }
    }
    public long StartDate
    {
        get
        {
            return this.m_StartDate;
        }
        set
        {
            this.m_StartDate = value;
        }
    }
    public long EndDate
    {
        get
        {
            return this.m_EndDate;
        }
        set
        {
            this.m_EndDate = value;
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Only sets Inited. An override that does not call base leaves Inited false, so every
    /// lifecycle call below runs Init again.
    /// </summary>
    public virtual void Init()
    {
        this.Inited = true;
    }

    /// <summary>
    /// Calls the current OnUpdateEvent subscribers through EventHelper.SafeCall; UpdateEvent is the
    /// shown caller.
    /// </summary>
    protected void OnUpdateEventCall()
    {
        EventHelper.SafeCall(m_OnUpdateEvent);
    }

    public virtual void ShowNotificationItem()
    {
        return;
    }

    public virtual UISpecialEventPopup GetSpecialEventPopup()
    {
        return null;
    }

    public virtual void ShowPopup()
    {
        return;
    }

    public virtual void StartEvent()
    {
        if (!Inited)
        {
            Init();
        }
        Started = true;
    }

    public virtual void UpdateEvent()
    {
        if (!Inited)
        {
            Init();
        }
        this.OnUpdateEventCall();
    }

    public virtual void EndEvent()
    {
        if (!Inited)
        {
            Init();
        }
    }

    public virtual bool IsStarted()
    {
        return Started;
    }


    /// <summary>
    /// True only strictly after StartDate, so at exactly StartDate the event is still unavailable.
    /// With StartDate 0, any positive current time counts as available.
    /// </summary>
    public virtual bool IsAvailable()
    {
        return DateTimeUtils.GetCurrentTime() > StartDate;
    }


    public virtual bool IsAvailableAndInited()
    {
        return Inited && IsAvailable();
    }

    /// <summary>
    /// An EndDate of 0 means the event has no end time.
    /// </summary>
    public virtual bool IsTimedEvent()
    {
        return EndDate > 0;
    }


    /// <summary>
    /// Seconds until EndDate: EndDate 1000 at time 400 gives 600. A difference above int.MaxValue
    /// is capped there before the cast, and an end already past gives a negative value.
    /// </summary>
    public int GetSecondsLeft()
    {
        long num = EndDate - DateTimeUtils.GetCurrentTime();
        if (num > int.MaxValue)
            return int.MaxValue;

        return (int)num;
    }

    /// <summary>
    /// Ends only once the count drops below zero, so at exactly EndDate (0 seconds left) the event
    /// still runs. An untimed event with EndDate 0 gives a negative count for any positive time and
    /// returns true here; IsTimedEvent tells the two cases apart.
    /// </summary>
    public virtual bool IsEventEnd()
    {
        return GetSecondsLeft() < 0;
    }

    public virtual void NotificationTimerEnd() { }

    #region Save Load

    /// <summary>
    /// Builds the record lazily through the overridable CreateNewSaveData and returns the same
    /// instance on later calls; a subclass that needs a derived record type overrides that factory.
    /// </summary>
    public virtual EventData.SEvent GetSaveData()
    {
        if (m_SaveEventData == null)
        {
            m_SaveEventData = CreateNewSaveData();
        }

        return m_SaveEventData;
    }

    protected virtual EventData.SEvent CreateNewSaveData()
    {
        return new EventData.SEvent();
    }

    /// <summary>
    /// Zero dates in the record are skipped so the current values stay, while Started is copied
    /// even when it is false.
    /// </summary>
    public virtual void Load(EventData.SEvent sEventData)
    {
        if (sEventData.startDate != 0)
        {
            StartDate = sEventData.startDate;
        }
        if (sEventData.endDate != 0)
        {
            EndDate = sEventData.endDate;
        }
        Started = sEventData.started;
    }

    /// <summary>
    /// Writes every field, zeros included, and takes the record's id from the asset's id field.
    /// </summary>
    public virtual void Save(EventData.SEvent sEventData)
    {
        sEventData.id = id;
        sEventData.startDate = StartDate;
        sEventData.endDate = EndDate;
        sEventData.started = this.Started;
    }
    #endregion

    #endregion
}
