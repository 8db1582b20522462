/*
 * Delegate that takes a turn-based match and whether it should launch automatically.
 */
using UnityEngine;
using GooglePlayGames.BasicApi.Multiplayer;

namespace GooglePlayGames.BasicApi.Multiplayer
{
	public delegate void MatchDelegate(TurnBasedMatch match, bool shouldAutoLaunch);
}
