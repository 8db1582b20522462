/*
 * Three observable value holders share a non-generic base. Two of them fire a changed callback
 * only when the new value differs and a set callback on every assignment, while the third reports
 * the previous and new value on every assignment. Each converts implicitly to its value.
 */
using System;
using System.Collections.Generic;

public class EventVariable
{
}

public class EventVariable<T> : EventVariable
{
    /// <summary>
    /// The callbacks are fixed by the constructor; the events are private, so nothing else can
    /// subscribe.
    /// </summary>
    private event Action<T> OnValueChanged;
    private event Action<T> OnValueSet;

    private T _value;

    public EventVariable(Action<T> onValueChanged)
    {
        OnValueChanged = onValueChanged;
    }

    public EventVariable(Action<T> onValueChanged, Action<T> onValueSet)
    {
        OnValueChanged = onValueChanged;
        OnValueSet = onValueSet;
    }

    public T Value
    {
        get { return _value; }
        set
        {
            // Uses default equality, so setting 5 over 5 skips OnValueChanged but still raises
            // OnValueSet.
            if (!EqualityComparer<T>.Default.Equals(_value, value))
            {
                _value = value;
                if (OnValueChanged != null)
                    OnValueChanged(_value);
            }

            if (OnValueSet != null)
                OnValueSet(_value);
        }
    }

    public static implicit operator T(EventVariable<T> d) {return d._value;}
}

public class SharedEventVariable<T> : EventVariable
{
    /// <summary>
    /// Unlike EventVariable, these events let listeners subscribe from outside.
    /// </summary>
    public event Action<T> OnValueChanged;
    public event Action<T> OnValueSet;

    private T _value;

    public T Value
    {
        get { return _value; }
        set
        {
            if (!EqualityComparer<T>.Default.Equals(_value, value))
            {
                _value = value;
                if (OnValueChanged != null)
                    OnValueChanged(_value);
            }

            if (OnValueSet != null)
                OnValueSet(_value);
        }
    }

    public static implicit operator T(SharedEventVariable<T> d) { return d._value; }
}

public class SharedGameEventVariable<T> : EventVariable
{
    public event Action<T, T> OnValueSet;

    private T _value;
    private T _prevValue;

    public T Value
    {
        get { return _value; }
        set
        {
            // There is no equality check, so every assignment fires, even when the value is
            // unchanged.
            _prevValue = _value;
            _value = value;

            if (OnValueSet != null)
                OnValueSet(_prevValue, _value);
        }
    }

    public static implicit operator T(SharedGameEventVariable<T> d) { return d._value; }
}
