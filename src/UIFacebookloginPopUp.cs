/*
 * A popup that offers a coin reward for logging in to Facebook and shows the reward amount from
 * game settings when it opens. The login button starts the login and closes the window shortly
 * after. Closing fires the Facebook reminder callback when the open parameter was true.
 */
using Gifts;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class UIFacebookloginPopUp : UIBaseWindow
{
    [SerializeField] private TextMeshProUGUI _rewardMoneyLabel = null;
    
    private bool _needShowButton;
    
    public override void OpenWindow(object paramsData)
    {
        // A non-bool parameter leaves the flag from the previous open unchanged.
        if (paramsData is bool)
        {
            _needShowButton = (bool) paramsData;
        }
        OpenWindow();
    }

    public override void OpenWindow()
    {
        base.OpenWindow();
        _rewardMoneyLabel.text = ResourceManager.GetGameSettings().facebook_login_reward_coins.ToString();
    }

    public override void TryCloseWindowByEscapeButton()
    {
        ClickCloseButton();
    }
    
    public void FbLoginButtonAction()
    {
        // CloseWindow is invoked by name 0.3 s later, so the login call below has already been
        // made by then.
        Invoke("CloseWindow",0.3f);
        FacebookActions.LoginToFbWithInternetChecking(FacebookActions.FbLoginRewardedType.RewardedCoins);
    }

    public void ClickCloseButton()
    {
        FacebookActions.ClearInternalFbCallBack();
        CloseWindow();
    }

    public override void CloseWindow()
    {
        if (_needShowButton) FacebookActions.CallFbReminderCb();
        base.CloseWindow();
    }
}
