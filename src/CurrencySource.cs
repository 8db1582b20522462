/// <summary>
/// Where a currency reward came from; passed with every reward so analytics can tell the sources
/// apart.
/// </summary>
public enum CurrencySource
{
    None,
    SpecialOffer,
    Bank,
    Chest,
    FUE,
    DefaultMailReward,
    Safe,
    PetFeed,
    MissingForNDays,
    LevelComplete,
    Achievement,
    PiggyBank,
    Gift,
    Event,
    Tournament,
    Lootbox,
    LocationComplete,
    FbReward,
    Advertisement
}
