/// <summary>
/// Background shown behind the native Facebook login; it closes when the login answers.
/// </summary>
public class UIFacebookBackGround : UIBaseWindow
{
    public void CloseFbNativeLoginWindowCallBack(bool success)
    {
        FacebookActions.OnFbLogin -= CloseFbNativeLoginWindowCallBack;
        CloseWindow();
    }
}
