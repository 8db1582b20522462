/// <summary>
/// One analytics system on the AnalyticsController's object; the controller passes every player
/// event to each of them.
/// </summary>
public interface IAnalyticsSystem
{
    void CreateAccount();

    /// <summary>
    /// Takes the SNTypeEnum kind, while SocialLogin and OnSubscribe below take the separate SnType
    /// enum.
    /// </summary>
    void OnUserSNConnect(AnalyticsEnums.SNTypeEnum connectedSNType, string userId);

    void OnUserSNDisconnect();

    void OnUserRateApp(bool fromSettings, int level);

    void OnUserInviteFriends();

    void OnUserLivesAction(bool isSend, int amount);

    void OnUserLivesReaction();

    void OnPnReaction(bool pushTriggered, int pushType, int pushMessageId);

    void SetUserPnToken(string pnToken);

    void SocialLogin(AnalyticsEnums.SnType connectedSNType, string authToken);

    void OnSubscribe(AnalyticsEnums.SnType snType);

    void OnItemPurchased(string itemName, float itemPrice, int levelId, bool hardCurrency, int coinsAfterBuy);

    /// <summary>
    /// Unlike OnItemPurchased, this passes the store receipt and a testing flag, and has no
    /// coins-after-buy count.
    /// </summary>
    void OnItemPurchasedWithValidation(AnalyticsEnums.SNTypeEnum snType, bool testing, string receipt, string itemName, float itemPrice, int levelId);

    void OnRewardedVideo(PlayType type, ShowResult result);

    void OnLevelStart(int levelId);

    void OnLevelEnd(int levelId, bool won, int movesLeft, int duration);

    /// <summary>
    /// Overload of the OnLevelEnd above with avg, fuuu and nwa added; an implementation must
    /// provide both forms.
    /// </summary>
    void OnLevelEnd(int levelId, bool won, int movesLeft, int duration, int avg, int fuuu, bool nwa);

    /// <summary>
    /// Sends the profile together with lives, currencies and energy in one call, so a system gets a
    /// full snapshot rather than single changes.
    /// </summary>
    void UpdateUserInfo(string imageUrl, string name, string email, int score, int lives, int softCurrency, int hardCurrency, int energy);

    void OnItemUsed(string itemName, int levelId, int beforeUsingCount);

    void InsertUserBonus(AnalyticsEnums.BonusType bonusType, int amount, string description);

    void InsertUserCheat(string description);

    void OnQuestCompleted(string questId);

    void OnBuildUpSpeed(string questId, int timeTotal, int timeWhenSpeedUpHappened, int coinsSpent);

    void OnBuildingCustomized(string buildingId, string skinId);

    /// <summary>
    /// The three business calls each carry only the business id; which step happened is told by the
    /// method called.
    /// </summary>
    void OnBusinessBuy(string businessId);

    void OnBusinessBuild(string businessId);

    void OnBusinessAction(string businessId);
}
