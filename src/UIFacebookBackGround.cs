/// <summary>
/// Background shown behind the native Facebook login; it closes when the login answers.
/// </summary>
public class UIFacebookBackGround : UIBaseWindow
{
    /// <summary>
    /// Set once the login has started, while the window is shown.
    /// </summary>
    public bool isFbStarted;

    public void CloseFbNativeLoginWindowCallBack(bool success)
    {
        FacebookActions.OnFbLogin -= CloseFbNativeLoginWindowCallBack;
        isFbStarted = false;
        CloseWindow();
    }
}
