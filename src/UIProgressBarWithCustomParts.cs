/*
 * Slider-based progress bar that adds marker parts at given values, each anchored at the height
 * value / MaxValue, and clamps the current value into the slider's range.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIProgressBarWithCustomParts : UIProgressBar
{
    [SerializeField] protected int m_MinValue;
    [SerializeField] protected int m_MaxValue;
    [SerializeField] protected RectTransform m_Root;
    [SerializeField] protected UIProgressBarPart m_Template;

    [SerializeField] protected List<UIProgressBarPart> m_Parts = new List<UIProgressBarPart>();

    public int MinValue
    {
        get
        {
            return m_MinValue;
        }

        set
        {
            m_MinValue = value;
        }
    }

    public int CurrentValue
    {
        get
        {
            // Returns 0 without a slider; the float slider value is truncated.
            return _slider ? (int)_slider.value : 0;
        }

        set
        {
            if (value >= _slider.maxValue)
            {
                _slider.value = m_MaxValue;
                return;
            }

            // Values at or below the minimum clamp to the slider minimum.
            if (value <= _slider.minValue)
            {
                _slider.value = _slider.minValue;
                return;
            }

            _slider.value = value;
        }
    }

    public int MaxValue
    {
        get
        {
            return m_MaxValue;
        }

        set
        {
            m_MaxValue = value;
        }
    }

    public virtual void CreatePart(int index, int value)
    {
        // A marker with the same value is never added twice; the index argument plays no part.
        var part = m_Parts.FindIndex(x => x.GetValue() == value);
        if (part == -1)
        {
            var newPart = InstantiateExtension.InstantiateClone(this, m_Template, m_Root, Sibling.SetAsLastSibling);
            newPart.SetValue(value);
            var rectTransform = (RectTransform)newPart.transform;
            // Anchors the marker vertically at value / m_MaxValue: with a maximum of 200 a value
            // of 50 sits at a quarter of the bar height, so MaxValue must be set before parts are
            // created.
            rectTransform.anchorMin = new Vector2(0, (float)value / m_MaxValue);
            rectTransform.anchorMax = new Vector2(1, (float)value / m_MaxValue);
            rectTransform.anchoredPosition = Vector2.zero;
            m_Parts.Add(newPart);
        }
    }

    public virtual void Clear()
    {
        m_Parts.ForEach(x => Destroy(x.gameObject));
        m_Parts.Clear();
        // Resets both bounds to zero, so MaxValue has to be set again before new parts are
        // created.
        m_MinValue = m_MaxValue = 0;
    }
}
