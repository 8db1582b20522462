/*
 * Displays one buff's multiplier and a countdown of its remaining time, refreshed by a UIUpdater
 * while the buff is active. Once the buff is no longer active, the element hides itself.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIBuffElement : MonoBehaviour
{
    [SerializeField]
    private TMP_Text multiplierText;

    [SerializeField]
    private UIUpdater _timerUpdater;

    [SerializeField]
    private TMP_Text _timerTextElement;

    private BuffType type;

    public BuffType Type
    {
        get => type;
    }

    public void Init(BuffType type, string multiplier)
    {
        this.type = type;
        this.multiplierText.text = multiplier;

        UpdateTimerElemets();
    }

    private void UpdateTimerElemets()
    {
        UpdateTimerText();

        // The text is written once right away, and periodic refreshes start only for a buff that
        // is active now.
        if (GameController.Instance.IsBuffActive(type))
        {
            _timerUpdater.StartUpdater(UpdateTimerText);
        }
        else
        {
            _timerUpdater.StopUpdater();
        }
    }

    private void UpdateTimerText()
    {
        if (!GameController.Instance.IsBuffActive(type))
        {
            gameObject.SetActive(false);

            return;
        }

        int totalTimeLeft = GameController.Instance.BuffTimeLeft(type);

        // A negative time left leaves the previous text unchanged.
        if (totalTimeLeft >= 0)
        {
            TimeSpan t = new TimeSpan(0, 0, totalTimeLeft);

            // Hours come from TotalHours because TimeSpan.Hours wraps at 24; for example, 5400
            // seconds shows 01:30:00, while 754 seconds shows 12:34 with no hours field.
            int hours = (int)Math.Floor(t.TotalHours);

            if (hours > 0)
            {
                _timerTextElement.text = string.Format("{0:00}:{1:00}:{2:00}", hours, t.Minutes, t.Seconds);
            }
            else
            {
                _timerTextElement.text = string.Format("{0:00}:{1:00}", t.Minutes, t.Seconds);
            }
        }
    }
}
