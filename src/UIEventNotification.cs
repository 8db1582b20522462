/*
 * Shows a countdown for a special event item. Init stores the item, subscribes to its update event
 * and runs that handler once. Each update starts a once-per-second timer for timed events that
 * have not ended, and otherwise turns the timer off. When the remaining time reaches zero, the
 * text shows "...", the item is told its notification timer ended, and the timer stops. OnSelect
 * opens the item's popup.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;

public class UIEventNotification : MonoBehaviour
{
    public UIUpdater timerUpdater;
    public TextMeshProUGUI timerTextElement;
    protected SpecialEventItem m_Item;
    
    public virtual void Init(SpecialEventItem item)
    {
        m_Item = item;
        m_Item.OnUpdateEvent += OnUpdateEvent;
        OnUpdateEvent();
    }

    protected virtual void OnUpdateEvent()
    {
        if (m_Item.IsTimedEvent())
        {
            UpdateTimerElemets();
        }
        else
        {
            OffTimer();
        }
    }

    protected virtual void UpdateTimerElemets()
    {
        // Without both the text element and the updater, no timer is started.
        if (timerTextElement == null || timerUpdater == null)
        {
            return;
        }
        
        if (m_Item.IsEventEnd() == false)
        {
            StartTimer();
        }
        else
        {
            OffTimer();
        }
    }
    
	protected void StartTimer()
	{
		timerTextElement.gameObject.SetActive(true);
		timerUpdater.StartUpdater(UpdateTimerText, 1f);
    }
    
    protected void OffTimer()
    {
        if (timerTextElement != null && timerUpdater != null)
        {
            timerUpdater.StopUpdater();
            timerTextElement.gameObject.SetActive(false);
        }
    }

    protected virtual void UpdateTimerText()
    {
        long result = GetSecondsLeft();
        // Negative remaining time is clamped to 0, so it takes the "..." branch below.
        result = result >= 0 ? result : 0;
        if (result > 0L)
        {
            // Example: 93784 s is 1 day 2 h 3 min 4 s, giving the days format with (1, 2). 3700 s
            // gives the hours format with (1, 1), and 125 s gives the minutes format with (2, 5).
            TimeSpan timeSpan = new TimeSpan(0, 0, (int)result);
            int days = timeSpan.Days;
            int hours = timeSpan.Hours;
            if (days != 0)
            {
                string timerFormat = Language.Get("TimerFormat.Days", "Common");
                timerTextElement.text = string.Format(timerFormat, days, hours);
            }
            else if (hours != 0)
            {
                string timerFormat2 = Language.Get("TimerFormat.Hours", "Common");
                timerTextElement.text = string.Format(timerFormat2, hours, timeSpan.Minutes);
            }
            else
            {
                string timerFormat3 = Language.Get("TimerFormat.Minutes", "Common");
                timerTextElement.text = string.Format(timerFormat3, timeSpan.Minutes, timeSpan.Seconds);
            }
        }
        else
        {
            timerTextElement.text = "...";
            // The item is notified before the updater is stopped.
            m_Item.NotificationTimerEnd();
            OffTimer();
        }
    }
    
    /// <summary>
    /// Overridable source of remaining seconds; by default the item supplies them.
    /// </summary>
    protected virtual long GetSecondsLeft()
    {
        return m_Item.GetSecondsLeft();
    }
    
    public virtual void OnSelect()
    {
        m_Item.ShowPopup();
    }
}
