/// <summary>
/// Where the player was when a purchase started; its name is sent as the purchase's source_id.
/// </summary>
public enum IAPSource
{
	None,
	Bank,
	Shop,
	Quest,
	PrelevelBooster,
	BlastMoves,
	PiggyBank
}
