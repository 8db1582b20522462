/*
 * Serializable arguments for adding a chip, holding a timer bomb's move count.
 */
using System;

namespace Match3Engine.Creator
{
	[Serializable]
	public struct SChipAddingArgs
	{
		public int TimerBombMovesCount;
	}
}
