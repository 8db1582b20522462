/*
 * Queues game events by name and starts them one at a time. Update drives the queue: while it is
 * activated and no ActionManager action is running, it drops the current event once that event
 * completes, then starts the next queued event. Open windows are told when an event starts and
 * when it completes. GetNext picks the event with the highest priority and, among equal
 * priorities, the lowest Index, then removes it from the queue.
 */
using Assets.Scripts.Cutscene;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Очередь игровых событий.
/// </summary>
public class GameEventsQueue : BaseGameUnit
{

    /// <summary>
    /// Keyed by event name, so at most one queued event exists per name.
    /// </summary>
    private Dictionary<string, BaseGameEvent> _dict = new Dictionary<string, BaseGameEvent>();
    private BaseGameEvent _currentEvent = null;
    private bool _activated = false;

    private UIEventsArgs _geStarted = new UIEventsArgs() { eventType = UIEventType.GameEventStarted };
    private UIEventsArgs _geCompleted = new UIEventsArgs() { eventType = UIEventType.GameEventCompleted };

    /// <summary>
    /// Проверяет нахожение ли в очереди какое-либо активное событие.
    /// </summary>
    public bool IsActive
    {
        get
        {
            // The getter requires both the flag and a running event, while the setter changes only
            // the flag.
            return _activated && _currentEvent != null;
        }
        set
        {
            _activated = value;
        }
    }

    /// <summary>
    /// Заносит игровое событие в очередь.
    /// </summary>
    /// <param name="ge">Игровое событие.</param>
    public void Enqueue(BaseGameEvent ge)
    {
        // A name matching either the running event or a queued one is ignored, so re-enqueuing has
        // no effect until that event has been dequeued and has finished.
        if (IsExists(ge.GetName()))
        {
            return;
        }
        _dict.Add(ge.GetName(), ge);
    }

    /// <summary>
    /// Запускает игровое событие из очереди в работу.
    /// </summary>
    public void Dequeue()
    {
        _currentEvent = GetNext();
        if (_currentEvent != null)
        {
            _currentEvent.Start();
            UIMainController.Instance.NotifyActiveWindows(_geStarted);
        }
    }

    /// <summary>
    /// Обновляет состояние очереди, по сути выполняют управление игровыми событиями.
    /// </summary>
    public void Update()
    {
        if (!_activated)
        {
            return;
        }
        // Progress pauses while an action is running, so a completed event is not cleared and no
        // new one starts until the action ends.
        if (ActionManager.HasInstance && ActionManager.Instance.IsRunning)
        {
            return;
        }
        if (_currentEvent != null && _currentEvent.IsCompleted())
        {
            _currentEvent = null;
            UIMainController.Instance.NotifyActiveWindows(_geCompleted);
        }
        if (_currentEvent == null)
        {
            Dequeue();
        }
    }


    // необходимо отменить все активные события ТоеТоеШоу
    public override void OnLevelChanged(string levelName)
    {
        // Entering this scene only clears the activation flag. The current event and the queued
        // events are kept, and the queue stays idle until IsActive is set again.
        if ("ToyToyScene".Equals(levelName))
        {
            _activated = false;
        }
    }

    public override void OnGameReset()
    {

    }

    #region PRIVATE METHODS

    private bool IsExists(string name)
    {
        // Because && binds tighter than ||, this reads as: the running event has this name, or the
        // name is queued.
        return _currentEvent != null && name.Equals(_currentEvent.GetName()) || _dict.ContainsKey(name);
    }

    private BaseGameEvent GetNext()
    {
        if (_dict.Count == 0)
        {
            return null;
        }
        // For example, with A at priority 2 and index 5, B at priority 2 and index 3, and C at
        // priority 1 and index 1, B is returned.
        int maxPriority = _dict.Values.Max(x => x.GetPriorityValue());
        long minIndex = _dict.Values.Where(x => x.GetPriorityValue() == maxPriority).Min(x => x.Index);
        BaseGameEvent result = _dict.Values.First(x => x.Index == minIndex);
        _dict.Remove(result.GetName());
        return result;
    }

    #endregion

}
