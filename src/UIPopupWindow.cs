using System;
using UnityEngine;

/// <summary>
/// Окно-попап: открывается с обратным вызовом, который получает ответ при закрытии.
/// UIMainController adds it to its parent's popup container.
/// </summary>
public class UIPopupWindow : UIBaseWindow
{
    /// <summary>
    /// Answer handler of the current opening; subclasses may set it or call it themselves.
    /// </summary>
    protected Action<PopupCallbackParameters> _callback;

    public virtual void OpenPopup(Action<PopupCallbackParameters> callback = null)
    {
        _callback = callback;
        OpenWindow();
    }

    /// <summary>
    /// Closes the window and then hands the answer to the handler given at opening, once. A plain
    /// CloseWindow() keeps the handler, so a subclass that answered by itself is not called twice.
    /// </summary>
    public virtual void CloseWindow(PopupCallbackParameters parameters)
    {
        if (cannotBeClosed)
        {
            return;
        }
        var callback = _callback;
        _callback = null;
        CloseWindow();
        EventHelper.SafeCall(callback, parameters);
    }
}
