using System;
using Assets.Scripts.Core;
using Match3Engine;
using Facebook.Unity;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Аналитихо-контроллер
/// </summary>
public class AnalyticsController : MonoSingleton<AnalyticsController>
{
    /// <summary>
    /// Соединение с сервером аналитики
    /// </summary>
    private AnalyticsWeb _webComm = null;

    // Push notification token
    private string _pnToken = null; // This is the token
    private bool _isPNTokenSet = false;

    /// <summary>
    /// Включен ли сервер моикан аналитики
    /// </summary>
    private bool mohicanAnalytics;

    /// <summary>
    /// Получены ли от сервера моикан данные, включен ли сбор статистики
    /// </summary>
    private bool _isAnalyticsEnabled;

    /// <summary>
    /// Создан ли аккаунт на сервере моикан
    /// </summary>
    private bool _isAccountCreated;

    private IAnalyticsSystem[] AnalyticsSystem;

    private int analyticsCount;

    protected bool disable = true;

    private void Start()
    {
        DontDestroyOnLoad(gameObject);

        var settings = ResourceManager.GetAnalyticsSettings();
        var platformSettings = settings.GetPlatformSettings(GetPlatformId());
        disable = settings.disable;
        AnalyticsSystem = GetComponents<IAnalyticsSystem>();
        analyticsCount = AnalyticsSystem.Length;

    }

    public void UpdateUserInfo()
    {
        if (mohicanAnalytics || analyticsCount > 0)
        {
            var countryCode = string.Empty;
            var playerRegion = string.Empty;
            var lives = StorageController.Instance.Progress.Hearts;
            var coins = StorageController.Instance.Progress.Coins;
            for (int i = 0; i < analyticsCount; i++)
            {
                AnalyticsSystem[i].UpdateUserInfo(string.Empty, countryCode, playerRegion, 0, lives, coins, 0, 0);
            }
        }
    }

    /// <summary>
    /// EVENT 1
    /// </summary>
    public void TrackLevelStart(int levelId)
    {
        if (LevelLoadController.Match2Type == Match2Type.Safe)
            return;

        for (int i = 0; i < analyticsCount; i++)
        {
            AnalyticsSystem[i].OnLevelStart(levelId);
        }
    }

    /// <summary>
    /// EVENT 2
    /// </summary>
    public void TrackLevelCompleted(int levelId, int movesLeft, int durationSeconds)
    {
        if (LevelLoadController.Match2Type == Match2Type.Safe)
            return;

        for (int i = 0; i < analyticsCount; i++)
        {
            AnalyticsSystem[i].OnLevelEnd(levelId, true, movesLeft, durationSeconds);
        }
    }

    public void TrackLevelFailed(int levelId, int durationSeconds)
    {
        if (LevelLoadController.Match2Type == Match2Type.Safe)
            return;

        for (int i = 0; i < analyticsCount; i++)
        {
            AnalyticsSystem[i].OnLevelEnd(levelId, false, 0, durationSeconds);
        }
    }

    public void TrackLevelCompleted(int levelId, int movesLeft, int durationSeconds, int tries)
    {
        for (int i = 0; i < analyticsCount; i++)
        {
            AnalyticsSystem[i].OnLevelEnd(levelId, true, movesLeft, durationSeconds, tries, 0, false);
        }
    }

    public void TrackLevelFailed(int levelId, int durationSeconds, int tries, bool isNearWin)
    {
        for (int i = 0; i < analyticsCount; i++)
        {
            AnalyticsSystem[i].OnLevelEnd(levelId, false, 0, durationSeconds, tries, 0, isNearWin);
        }
    }

    public void TrackUsePowerUp(BoosterType boosterType, int boostersCountBefore)
    {
        TrackItemUsed("Booster." + boosterType, boostersCountBefore);
    }

    public void TrackUseTurnsRefill(int packageIndex, float price)
    {
        var itemName = "TurnsRefill." + packageIndex;
        TrackItemPurchases(itemName, price);
        TrackItemUsed(itemName);
    }

    public void TrackUseReturnLizard(float price)
    {
        var itemName = "ReturnLizard";
        TrackItemPurchases(itemName, price);
        TrackItemUsed(itemName);
    }

    public void TrackItemUsed(string itemName, int beforeUsingCount = 1)
    {
        if (LevelLoadController.Match2Type == Match2Type.Safe)
            return;

        for (int i = 0; i < analyticsCount; i++)
        {
            AnalyticsSystem[i].OnItemUsed(itemName, GetLevelId(), beforeUsingCount);
        }
    }

    public void TrackQuestCompleted(string questId)
    {
        for (int i = 0; i < analyticsCount; i++)
        {
            AnalyticsSystem[i].OnQuestCompleted(questId);
        }
    }

    public void TrackBuildingSpeedUp(string questId, int timeTotal, int timeWhenSpeedUpHappened, int coinsSpent)
    {
        for (int i = 0; i < analyticsCount; i++)
        {
            AnalyticsSystem[i].OnBuildUpSpeed(questId, timeTotal, timeWhenSpeedUpHappened, coinsSpent);
        }
    }

    public void TrackBuildingCustomized(string buildingId, string skinId)
    {
        for (int i = 0; i < analyticsCount; i++)
        {
            AnalyticsSystem[i].OnBuildingCustomized(buildingId, skinId);
        }
    }

    public void TrackBusinessBuy(string businessId)
    {
        for (int i = 0; i < analyticsCount; i++)
        {
            AnalyticsSystem[i].OnBusinessBuy(businessId);
        }
    }

    public void TrackBusinessBuild(string businessId)
    {
        for (int i = 0; i < analyticsCount; i++)
        {
            AnalyticsSystem[i].OnBusinessBuild(businessId);
        }
    }

    public void TrackBusinessAction(string businessId)
    {
        for (int i = 0; i < analyticsCount; i++)
        {
            AnalyticsSystem[i].OnBusinessAction(businessId);
        }
    }

    public void TrackBuyPowerUp(BoosterType boosterType, int boosterPrice, bool fromMatch3 = false)
    {
        TrackItemPurchases("Booster." + boosterType, boosterPrice);
    }

    public void TrackLivesRefillForCoins(int refillPrice)
    {
        TrackItemPurchases("LivesRefill", refillPrice);
    }

    public void TrackSpecialOfferPurchase(GameSpecialOffer specialOffer)
    {
        TrackItemPurchases("SpecialOffer.{0}", specialOffer.Price);
    }

    public void TrackIAP(Product product, float usdPrice)
    {
        if (_isAnalyticsEnabled)
        {
            if (mohicanAnalytics || analyticsCount > 0)
            {
#if UNITY_ANDROID
                GoogleReceipt googleReceipt = null;
                try
                {
                    googleReceipt = new GoogleReceipt(product.receipt);
                }
                catch (Exception x)
                {
                    Debug.LogError("TrackAndroidPurchase parse receipt error: " + x);
                }

                var reсeiptPayload = googleReceipt == null ? string.Empty : JSONNode.Escape(googleReceipt.Payload);
                var isTestPurchase = googleReceipt != null && googleReceipt.IsTestPurchase();

                if (ResourceManager.GetGeneralSettings().DebugMode)
                {
                    Debug.Log("IS TEST PURCHASE: " + isTestPurchase);
                }

                for (int i = 0; i < analyticsCount; i++)
                {
                    AnalyticsSystem[i].OnItemPurchasedWithValidation(AnalyticsEnums.SNTypeEnum.MOBILE_ANDROID, isTestPurchase
                    , reсeiptPayload
                    , product.definition.id,
                        usdPrice, GetLevelId());
                }
#endif
            }
        }
    }

    /// <summary>
    /// Записывает покупку предмета
    /// </summary>
    /// <param name="useRealMoney">потраченные ли это деньги игрока</param>
    /// <param name="coinsAfterBuy">количество монет на руках после покупки</param>
    public void TrackItemPurchases(string itemName, float itemPrice, bool useRealMoney = false, int coinsAfterBuy = 0)
    {
        if (LevelLoadController.Match2Type == Match2Type.Safe)
            return;

        for (int i = 0; i < analyticsCount; i++)
        {
            AnalyticsSystem[i].OnItemPurchased(itemName, itemPrice, GetLevelId(), useRealMoney, coinsAfterBuy);
        }
    }

    public void TrackFBPurchase(string itemName, bool testing, string receipt, float itemPrice)
    {
        for (int i = 0; i < analyticsCount; i++)
        {
            AnalyticsSystem[i].OnItemPurchasedWithValidation(AnalyticsEnums.SNTypeEnum.FACEBOOK, testing, receipt, itemName, itemPrice, GetLevelId());
        }
        
    }

    /// <summary>
    /// EVENT 9
    /// </summary>
    public void TrackFacebookConnect(bool sucess)
    {
        if (sucess)
        {
            if (mohicanAnalytics && _isAccountCreated)
            {
            }
            
            if (_isAccountCreated)
            {
                var token = AccessToken.CurrentAccessToken.TokenString; // facebook access token
                for (int i = 0; i < analyticsCount; i++)
                {
                    AnalyticsSystem[i].OnUserSNConnect(AnalyticsEnums.SNTypeEnum.FACEBOOK, token);
                }
            }

        }
    }

    /// <summary>
    /// EVENT 10
    /// </summary>
    public void TrackFacebookDisconnect()
    {
        for (int i = 0; i < analyticsCount; i++)
        {
            AnalyticsSystem[i].OnUserSNDisconnect();
        }
    }

    /// <summary>
    /// EVENT 11
    /// </summary>
    public void TrackFriendsInvite()
    {
        for (int i = 0; i < analyticsCount; i++)
        {
            AnalyticsSystem[i].OnUserInviteFriends();
        }
    }

    public void TrackOnUserRateApp(bool fromSettings)
    {
        for (int i = 0; i < analyticsCount; i++)
        {
            AnalyticsSystem[i].OnUserRateApp(fromSettings, GetLevelId());
        }
    }

    /// <summary>
    /// EVENT 12
    /// отправить заявку на получение жизней
    /// </summary>
    public void TrackRequestHearts(int frinedsAmount)
    {
        for (int i = 0; i < analyticsCount; i++)
        {
            AnalyticsSystem[i].OnUserLivesAction(false, frinedsAmount);
        }
    }

    /// <summary>
    /// EVENT 13, 14
    /// </summary>
    /// <param name="byRequest">отправил ли по запросу, либо просто отправил?</param>
    public void TrackSendHearts(int frinedsAmount, bool byRequest)
    {
        if (byRequest)
        {
            for (int i = 0; i < analyticsCount; i++)
            {
                AnalyticsSystem[i].OnUserLivesReaction();
            }
        }
        else
        {
            for (int i = 0; i < analyticsCount; i++)
            {
                AnalyticsSystem[i].OnUserLivesAction(true, frinedsAmount);
            }
        }
    }

    public void TrackInsertUserBonus(AnalyticsEnums.BonusType bonusType, int amount, string description)
    {
        for (int i = 0; i < analyticsCount; i++)
        {
            AnalyticsSystem[i].InsertUserBonus(bonusType, amount, description);
        }
    }

    public void TrackInsertUserCheat(string description)
    {
        for (int i = 0; i < analyticsCount; i++)
        {
            AnalyticsSystem[i].InsertUserCheat(description);
        }
    }

    /// <summary>
    /// события связанные с push notification, входит приложения из push
    /// </summary>
    /// <param name="pushTriggered">запустил ли поьзователь игру с помощью тапа на пуш</param>
    /// <param name="pushType">1 - Жизни, 2 - Улитка, 3 - PostOffice</param>
    /// <param name="pushMessageId">ID Пуш сообщения</param>
    public void TrackOnPnReaction(bool pushTriggered, int pushType, int pushMessageId)
    {
        for (int i = 0; i < analyticsCount; i++)
        {
            AnalyticsSystem[i].OnPnReaction(pushTriggered, pushType, pushMessageId);
        }
    }

    public void TrackRewardedVideo(PlayType type, ShowResult result)
    {
        for (int i = 0; i < analyticsCount; i++)
        {
            AnalyticsSystem[i].OnRewardedVideo(type, result);
        }
    }

    private void OnSocialLogin(WWW www)
    {
        if (www.error == null)
        {
            OnAccountCreate(true);
        }
    }

    private void OnAccountCreate(WWW www)
    {
        if (www.error == null)
        {
            OnAccountCreate(false);
        }
    }

    private void OnAccountCreate(bool withSocialLogin)
    {
        if (_isAccountCreated)
            return;

        _isAccountCreated = true;

        if (!withSocialLogin && (Facebook.Unity.FB.IsLoggedIn))
        {
            TrackFacebookConnect(true);
        }

        if ( !String.IsNullOrEmpty(_pnToken) )
        {
            TrackPNToken(_pnToken);
        }
    }

    private void OnUpdateRequired()
    {
        if (ResourceManager.GetGeneralSettings().DebugMode)
        {
            UnityEngine.Debug.Log("Update required!");
        }
    }

    public void TrackPNToken(string token)
    {
        if (ResourceManager.GetGeneralSettings().DebugMode)
        {
            UnityEngine.Debug.Log("Received Registration Token: " + token);
        }
        for (int i = 0; i < analyticsCount; i++)
        {
            AnalyticsSystem[i].SetUserPnToken(token);
        }
    }

    public void TrackGameEnter()
    {
        if (_isAccountCreated)
            return;

        if (Facebook.Unity.FB.IsLoggedIn)
        {
            for (int i = 0; i < analyticsCount; i++)
            {
                AnalyticsSystem[i].SocialLogin(AnalyticsEnums.SnType.FACEBOOK, AccessToken.CurrentAccessToken.TokenString);
            }
        }
        else
        {
            for (int i = 0; i < analyticsCount; i++)
            {
                AnalyticsSystem[i].CreateAccount();
            }
        }
    }

    public void TrackOnSubscribe(AnalyticsEnums.SnType snType)
    {
        for (int i = 0; i < analyticsCount; i++)
        {
            AnalyticsSystem[i].OnSubscribe(snType);
        }
    }

    #region external calls
    private int GetLevelId()
    {
        return GameController.Instance.GetMatch3Level(false, false);
    }

    private string GetPlatformId()
    {
        return "android";
    }

    private string GetMobileDeviceId()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }

    private string GetLanguageCode()
    {
        return Language.CurrentLanguage().ToString().ToLower();
    }

    #endregion

    #region helpers

    private void RequestCallback(WWW www)
    {
        if (!String.IsNullOrEmpty(www.text))
        {
            if (ResourceManager.GetGeneralSettings().DebugMode)
            {
                Debug.Log("AnalyticsController::RequestCallback " + www.text);
            }
        }
        else
        {
            if (ResourceManager.GetGeneralSettings().DebugMode)
            {
                Debug.LogError("AnalyticsController::RequestCallback error " + www.error);
            }
        }
    }

    private void ValidationCallback(bool success, string error)
    {
    }

#endregion
}
