/*
 * Settings window for the music and sound toggles, the language and name menus, Facebook login and
 * the platform social service, whose icon differs between Android and iPhone. OpenWindow refreshes
 * the controls from current state each time it opens, and OnLanguageSwitch repeats the language,
 * Facebook and ID refresh. Facebook login is observed through a single OnFbLogin subscription that
 * is added on demand. Social sign-in runs after an internet check and races a timer, so that on
 * iPhone a failed or slow sign-in opens the lost-connection popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Core;
using LogSystem;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;
using TMPro;

public class UISettingsWindow : UIBaseWindow, ILocalize
{
    [SerializeField]
    private TMP_Text _fbLogOutButtonText;
    [SerializeField]
    private Image _fbLogOutImage;
    [SerializeField]
    private Image _socialLogOutImage;

    [SerializeField]
    private GameObject _socialButton;

    [FormerlySerializedAs("_googlePlayButtonLogInText")] [SerializeField]
    private TMP_Text _socialButtonLogInText;
    [FormerlySerializedAs("_googlePlayButtonLogOutText")] [SerializeField]
    private TMP_Text _socialButtonLogOutText;

    [SerializeField]
    private GameObject _gpIcon;
    [SerializeField]
    private GameObject _gcIcon;

    [SerializeField]
    private GameObject _getIdButton;

    [SerializeField]
    private Toggle _musicToggle;
    [SerializeField]
    private Toggle _soundToggle;
    [SerializeField]
    private Toggle _settingsToggle;
    [SerializeField]
    private TMP_Text _languageCodeTextElement;
    [SerializeField]
    private GameObject _buttonFacebook;
    [SerializeField]
    private GameObject CheatsToggle;

    [SerializeField]
    private UIChangeLanguageMenu _languageMenu;
    [SerializeField]
    private UIChangeNamesMenu _nameMenu;

    /// <summary>
    /// Seconds a social sign-in may take before the iPhone lost-connection popup opens.
    /// </summary>
    private const float OpenGCPopupTimeOut = 3.0f;
    
    /// <summary>
    /// True while FbLoginCallBack is subscribed to OnFbLogin; it stops the handler from being added
    /// twice and tells CloseWindow and OnDestroy whether to remove it.
    /// </summary>
    private bool _fbCallBackIsSetted;

    /// <summary>
    /// Set when a sign-in starts and cleared by whichever of the sign-in callback or the timeout
    /// handles it first, so the other does not open the popup again.
    /// </summary>
    private bool _isNeedOpenGCPopup = false;
    
    protected override void CreateWindow()
    {
        base.CreateWindow();
    }

    public override void OpenWindow()
    {
        base.OpenWindow();
        _musicToggle.isOn = AudioManager.Instance.IsMusicOn();
        _soundToggle.isOn = AudioManager.Instance.IsSoundOn();
        UpdateLanguageCodeText();
        UpdateFacebookButton();
        UpdateGetIdButton();
        // A synthetic pointer click goes to the settings toggle on every open, so its click
        // handlers run as if the player had tapped it.
        var pointer = new PointerEventData(EventSystem.current);
        ExecuteEvents.Execute(_settingsToggle.gameObject,pointer, ExecuteEvents.pointerClickHandler);
        
        CheatsToggle.SetActive(ResourceManager.GetGeneralSettings().IsEnableCheats);
        // The social button is always shown; only the icon inside it varies, and on other
        // platforms both icons stay hidden.
        _socialButton.gameObject.SetActive(true);
        _gpIcon.SetActive(Application.platform == RuntimePlatform.Android);
        _gcIcon.SetActive(Application.platform == RuntimePlatform.IPhonePlayer);
        UpdateSocialButton();
    }

    public override void CloseWindow()
    {
        // Cleared first so a pending timeout or sign-in callback does not open the popup after the
        // window has closed.
        _isNeedOpenGCPopup = false;
        // The login handler is dropped here only while still logged out; after a successful login
        // it stays subscribed until OnDestroy.
        if (_fbCallBackIsSetted && !FacebookActions.IsFacebookLoggedIn())
        {
            _fbCallBackIsSetted = false;
            FacebookActions.OnFbLogin -= FbLoginCallBack;
        }
        
        base.CloseWindow();
        // Closing hands the screen back to the game HUD when a GameUI window exists.
        UIGameWindow gameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
        if (gameWindow != null)
        {
            gameWindow.ShowHUD();
        }
    }
    
    private void OnDestroy()
    {
        // OnFbLogin is a static event, so removing the handler stops it from keeping a reference
        // to the destroyed window.
        if (_fbCallBackIsSetted)
        {
            _fbCallBackIsSetted = false;
            FacebookActions.OnFbLogin -= FbLoginCallBack;
        }
    }

    public void ClickQuitButton()
    {
        UIMainController.Instance.GetWindow("QuitGamePopup").OpenWindow();
    }

    public void ClickFbButtonAction()
    {
        // Logging out hides the logout text and image at once. When logged out, the handler is
        // subscribed first; then a first-time player gets the FacebookSignIn window and a
        // returning one logs in directly with no reward type.
        if (FacebookActions.IsFacebookLoggedIn())
        {
            FacebookActions.FacebookLogout();
            _fbLogOutButtonText.gameObject.SetActive(false);
            _fbLogOutImage.gameObject.SetActive(false);
        }
        else
        {
            if (!_fbCallBackIsSetted)
            {
                FacebookActions.OnFbLogin += FbLoginCallBack;
                _fbCallBackIsSetted = true;
            }
            if (!StorageController.Instance.Progress.EverLoginToFacebook)
            {
                UIMainController.Instance.GetWindow("FacebookSignIn").OpenWindow();
            }
            else
            {
                FacebookActions.LoginToFbWithInternetChecking(FacebookActions.FbLoginRewardedType.None);
            }
        }
    }

    public void ClickSocialServicesButtonAction()
    {
        // Both sign-in and sign-out wait for the internet check; when offline, the need-connection
        // popup opens with a callback that does nothing.
        NetworkUtilities.CheckInternetConnection(res =>
        {
            if (res)
            {
                TryToAuthenticateSocialServices();
            }
            else
            {
                UIMainController.Instance.GetWindow<UINeedInternetConnectionPopup>("NeedInternetConnection")
                    .OpenPopupCheckConnection(x => { });
            }
        });
    }

    private void TryToAuthenticateSocialServices()
    {
        // A cached user id counts as signed in, so the button signs out and records that social
        // services are not needed.
        if (SocialServices.SocialServicesPlatform.IsUserIdCached())
        {
            SocialServices.SocialServicesPlatform.Disconnect();
            RefreshSocialServicesState(false);
            
        }
        else
        {
            _isNeedOpenGCPopup = true;
            // The timer starts before Authenticate, so it also covers a callback that never
            // arrives.
            StartCoroutine(WaitTimeOutAuthenticate());
            SocialServices.SocialServicesPlatform.Authenticate(ok =>
            {
                if (ok)
                {
                    // The user is cached before the refresh so that UpdateSocialButton sees the
                    // signed-in state.
                    SocialServices.SocialServicesPlatform.CacheUser();
                    RefreshSocialServicesState(ok);
                }
                else if (_isNeedOpenGCPopup && Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    UIMainController.Instance.GetWindow<UILostConnectionPopup>("LostConnection")
                        .OpenPopupCheckGC(x => { });
                }
                _isNeedOpenGCPopup = false;
            });
        }
    }
    
    private void RefreshSocialServicesState(bool isConnect)
    {
        GameServer.Instance.UpdateAccountData();
        UpdateSocialButton();
        Assets.Scripts.Core.StorageController.IsNeedConnectToSocialServices = isConnect;
    }

    private void UpdateSocialButton()
    {
        // The logout image and text show when a user id is cached and the login text shows when it
        // is not, so exactly one text is visible.
        _socialLogOutImage.gameObject.SetActive(SocialServices.SocialServicesPlatform.IsUserIdCached());
        _socialButtonLogOutText.gameObject.SetActive(SocialServices.SocialServicesPlatform.IsUserIdCached());
        _socialButtonLogInText.gameObject.SetActive(!SocialServices.SocialServicesPlatform.IsUserIdCached());
    }

    private IEnumerator WaitTimeOutAuthenticate()
    {
        // WaitForSeconds counts scaled game time. The popup opens only if the attempt is still
        // unanswered and the platform is iPhone.
        yield return new WaitForSeconds(OpenGCPopupTimeOut);
        if (_isNeedOpenGCPopup && Application.platform == RuntimePlatform.IPhonePlayer)
        {
            UIMainController.Instance.GetWindow<UILostConnectionPopup>("LostConnection")
                .OpenPopupCheckGC(x => { });
            _isNeedOpenGCPopup = false;
        }
    }

    public void FbLoginCallBack(bool success)
    {
        // A failed login changes nothing; a success shows the same logout text and image that
        // UpdateFacebookButton shows when logged in.
        if(!success) return;
        _fbLogOutButtonText.gameObject.SetActive(true);
        _fbLogOutImage.gameObject.SetActive(true);
    }
    
    public void OnSwitchMusic(bool value)
    {
        AudioManager.Instance.SwitchMusic(value);
    }

    public void OnSwitchSound(bool value)
    {
        AudioManager.Instance.SwitchSound(value);
    }

    public void OnSwitchNames()
    {
        _nameMenu.ShowWindow();
    }
    
    public void OnSwitchLanguage()
    {
        _languageMenu.ShowWindow();
    }

    /// <summary>
    /// Refreshes what depends on language and account state without touching the audio toggles.
    /// </summary>
    public void OnLanguageSwitch()
    {
        UpdateLanguageCodeText();
        UpdateFacebookButton();
        UpdateGetIdButton();
    }

    public void OnGetIdButtonClick()
    {
        // The id is copied to the clipboard and also passed as format argument {0} to the IdCopied
        // text.
        UniClipboard.SetText(GameServer.Instance.GetActualId);
        UIBasicInfoPopup SettingsResetToastPopup= UIMainController.Instance.GetWindow<UIBasicInfoPopup>("BasicInfoPopup");
        SettingsResetToastPopup.OpenPopup(null, String.Format(Language.Get("SettingsWindow.IdCopied","Common"), GameServer.Instance.GetActualId));
    }

    public void OnReportIssueButtonClick()
    {
        // A failing log upload is swallowed so the support mail is still composed.
        try
        {
            LogManager.Instance.UploadToServer();
        }
        catch
        {
        }
        string addressee = "support@game-studio.example";
        string subject = Language.Get("SettingsWindow.ReportIssueMail.Subject","Common");
        // Coins and match-3 level are passed to AppUtils.GetReportIssueText, which builds the mail
        // body.
        int coins = StorageController.Instance.Progress.Coins;
        int level = StorageController.Instance.Progress.Match3Level;
        string body = AppUtils.GetReportIssueText(coins, level);
        AppUtils.SendEmail(addressee, subject, body);
    }

    public void OnRateUsButtonClick()
    {
        UIRateTheGameWindow rateTheGameWindow = UIMainController.Instance.GetWindow<UIRateTheGameWindow>("RateTheGame");
        rateTheGameWindow.OpenWindow();
        rateTheGameWindow.SetAnalyticsParameters("settings", "user");
    }

    public void OnVisitFacebookButtonClick()
    {
        AppUtils.OpenLinkInNewTab("https://www.facebook.com/examplegame/");
    }
    
    public void OnVisitYoutubeButtonClick()
    {
        AppUtils.OpenLinkInNewTab("https://www.youtube.com/channel/EXAMPLE_CHANNEL_ID");
    }
    
    public void OnVisitInstagramButtonClick()
    {
        AppUtils.OpenLinkInNewTab("https://www.instagram.com/examplegame/");
    }

    public void OnVisitTwitterButtonClick()
    {
        AppUtils.OpenLinkInNewTab("https://twitter.com/ExampleGame/");
    }

    private void UpdateFacebookButton()
    {
        if (FacebookActions.IsFacebookLoggedIn())
        {
            _fbLogOutButtonText.gameObject.SetActive(true);
            _fbLogOutImage.gameObject.SetActive(true);
        }
        else
        {
            _fbLogOutButtonText.gameObject.SetActive(false);
            _fbLogOutImage.gameObject.SetActive(false);
        }
    }

    private void UpdateGetIdButton()
    {
        // The copy-ID button shows only while the game server reports being online.
        bool isOnlineStatus = GameServer.Instance.IsOnline();
        _getIdButton.SetActive(isOnlineStatus);
    }
    
    private void UpdateLanguageCodeText()
    {
        // Shows the LanguageCode enum name, such as EN or ZH_CN, not the native name.
        _languageCodeTextElement.text = Language.CurrentLanguage().ToString();
    }
}
