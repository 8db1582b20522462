/// <summary>
/// Five play contexts: on scene, out of moves, level retry, more lives, and journal.
/// </summary>
public enum PlayType
{
	OnScene,
	OnOutOfMoves,
	OnTryAgainLevel,
	OnGetMoreLives,
	OnJournal
}
