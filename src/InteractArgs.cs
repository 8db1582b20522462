/*
 * Carries the source GameObject and pointer data of an interaction, and the click and press
 * subclasses add how long the click or press lasted.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InteractArgs
{
    public InteractArgs(GameObject source)
    {
        // Source can only be set here, while the other properties stay settable afterwards.
        Source = source;
    }

    public GameObject Source { get; private set; }

    public PointerEventData PointerData { get; set; }
}

public class InteractClickArgs : InteractArgs
{
    public InteractClickArgs(GameObject source) : base (source) { }

    public float ClickDuration { get; set; }
}

public class InteractPressArgs : InteractArgs
{
    public InteractPressArgs(GameObject source) : base(source)
    { }

    public float PressDuration { get; set; }
}
