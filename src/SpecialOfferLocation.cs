/// <summary>
/// Bit-flag locations: DefaultOrNoLives is 1|8 = 9, and All combines every flag into 15.
/// </summary>
public enum SpecialOfferLocation
{
	None = 0,
	Default = 1,
	Game = 2,
	Bank = 4,
	NoLives = 8,
	DefaultOrNoLives = 9,
	All = Default | Game | Bank | NoLives
}
