/*
 * Game event that fetches the named window of type T on Start, passes it to the callback when both
 * exist, and completes when that window is hidden.
 */
using System;

public class ShowPopupGameEvent<T> : BaseGameEvent where T : UIBaseWindow
{
    private string _popupName;
    private Action<T> _onStartAction;
    private T _window;
    private string _namePostfix;

    public ShowPopupGameEvent(string popupName, Action<T> onStartAction, GameEventsPriority priority = GameEventsPriority.Normal, string namePostfix = "") : base(priority)
    {
        _popupName = popupName;
        _onStartAction = onStartAction;
        _namePostfix = namePostfix;
    }

    public override string GetName()
    {
        return string.Format("window.{0}.{1}", _popupName, _namePostfix);
    }

    public override void Start()
    {
        _window = UIMainController.Instance.GetWindow<T>(_popupName);
        if (_window != null && _onStartAction != null)
        {
            _onStartAction(_window);
        }
    }

    /// <summary>
    /// A window that was never found counts as complete at once, so the event never waits on a
    /// missing popup.
    /// </summary>
    public override bool IsCompleted()
    {
        return _window == null || !_window.IsWindowVisible();
    }
}
