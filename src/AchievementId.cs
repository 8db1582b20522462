/// <summary>
/// The game's achievements; the values are the keys of the saved progress records.
/// </summary>
public enum AchievementId
{
    CompleteBlast,
    Complete5LevelWithOutFail,
    Complete10LevelWithOutFail,
    Complete15LevelWithOutFail,
    Complete20LevelWithOutFail,
    UseAllBoosters,
    UseCrossBomb,
    UseTornado,
    UnlockBoosterBombLine,
    UnlockBoosterBombCross,
    UnlockBoosterTornado,
    BuyLive,
    BuyBooster,
    BuyCoins,
    WinPrize,
    ConnectFacebook,
    InviteFriend,
    CollectHorseshoes,
    EarnGold,
    SetCustomisedObjects,
    SmoothieMaster,
    Cidermania,
    GetClothesKatie,
    RestoreLocation1,
    RestoreLocation2,
    RestoreLocation3
}
