using System;

/// <summary>
/// Lets the player choose the look of a building; accepting or declining closes it and answers the
/// caller.
/// </summary>
public class UICustomizeBuildingWindow : UIBaseWindow
{
    private Action<PopupCallbackParameters> _callback;

    public Building Building { get; private set; }

    public bool FreeCustomization { get; private set; }

    public void OpenCustomizeBuildingWindow(Building building, Action<PopupCallbackParameters> callback, bool freeCustomization)
    {
        Building = building;
        FreeCustomization = freeCustomization;
        _callback = callback;
        OpenWindow();
    }

    public void OnAcceptButtonClick()
    {
        Close(PopupCallbackType.Accepted);
    }

    public void OnDeclineButtonClick()
    {
        Close(PopupCallbackType.Denied);
    }

    private void Close(PopupCallbackType answer)
    {
        var callback = _callback;
        _callback = null;
        CloseWindow();
        EventHelper.SafeCall(callback, new PopupCallbackParameters { CallbackType = answer });
    }
}
