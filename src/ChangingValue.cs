/*
 * Wraps a value-type field so that assigning a different value raises a UnityEvent with the
 * previous and new values, while assigning an equal value raises nothing. A default-constructed
 * instance has a null event until OnValueChanged is read, because that getter creates it lazily.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public struct ChangingValue<T> where T : struct
{
	private T m_value;

	[Serializable]
	public class ChangingValueEvent : UnityEvent<T, T>
	{
	}

	private ChangingValueEvent m_OnValueChanged;

	public ChangingValue(T value)
	{
		m_value = value;
		m_OnValueChanged = new ChangingValueEvent();
	}

	public ChangingValue(T value, UnityAction<T, T> onValueChanged)
	{
		m_value = value;
		m_OnValueChanged = new ChangingValueEvent();
		m_OnValueChanged.AddListener(onValueChanged);
	}

	public T Value
	{
		set
		{
			if (m_value.Equals(value) == false)
			{
				T prevValue = m_value;
				m_value = value;
				EventHelper.SafeCall(m_OnValueChanged, prevValue, m_value);
			}
		}
		get { return m_value; }
	}

	public ChangingValueEvent OnValueChanged
	{
		get
		{
			if (m_OnValueChanged == null)
			{
				m_OnValueChanged = new ChangingValueEvent();
			}

			return m_OnValueChanged;
		}
	}
}
