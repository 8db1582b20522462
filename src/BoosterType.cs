/// <summary>
/// The puzzle's boosters, by their slot in the save's booster counts (ProgressData.Boosters): the
/// save holds sixteen, and the analytics send slots 8 to 15 as booster_1 to booster_8, which the
/// level report names as the pre-level ones (Bomb_line, Bomb_Cross, Tornado, placed on the field
/// before the first move) and the in-level ones (Lasso to Mill). The energy booster (Beehive) and
/// the rewards (Lightning, Dynamite, CannonBomb) take the first slots; slots 4 to 7 hold no booster
/// of this version. The names are the keys of stored counts and prices.
/// </summary>
public enum BoosterType
{
    Beehive,
    Lightning,
    Dynamite,
    CannonBomb,
    Unused4,
    Unused5,
    Unused6,
    Unused7,
    Bomb_line,
    Bomb_Cross,
    Tornado,
    Lasso,
    MowingMachine,
    Bull,
    Mole,
    Mill
}
