/// <summary>
/// The puzzle's boosters: the in-level ones (Lasso to Beehive), the pre-level ones placed on the
/// field before the first move (Bomb_line, Bomb_Cross, Tornado) and the rewards (Lightning,
/// Dynamite, CannonBomb). The names are the keys of stored counts and prices.
/// </summary>
public enum BoosterType
{
    Lasso,
    MowingMachine,
    Bull,
    Mole,
    Mill,
    Beehive,
    Bomb_line,
    Bomb_Cross,
    Tornado,
    Lightning,
    Dynamite,
    CannonBomb
}
