using UnityEngine;

/// <summary>
/// A character page of the journal. The journal window forwards the customization events to it;
/// the game keeps no character customization data, so there is nothing to redraw yet.
/// </summary>
public class UICharacterCustomizationScreen : MonoBehaviour
{
    public virtual void OnReceiveUIEvents(UIEventsArgs args)
    {
    }
}
