/*
 * Each Update compares the player's level in the match-3 mode picked by match3Key and Match2Type
 * against LevelCount, using CompareType, and stores the result in _state.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
	[Serializable]
	[NodeGroup("Match3")]
	public class Match3LevelConditionNode : ConditionNode
	{
		public int LevelCount;

		public string match3Key = string.Empty;

		public Match3Engine.Match2Type Match2Type;

		public CompareType CompareType;

		public override void Update()
		{
			switch (CompareType)
			{
			case CompareType.Equal:
				_state = (LevelCount == MonoSingleton<GameController>.Instance.GetMatch3Level(match3Key, Match2Type));
				break;
			// Greater holds once the level reaches LevelCount: LevelCount 5 and level 5 gives
			// true. Less holds only while the level is below LevelCount.
			case CompareType.Greater:
				_state = (LevelCount <= MonoSingleton<GameController>.Instance.GetMatch3Level(match3Key, Match2Type));
				break;
			case CompareType.Less:
				_state = (LevelCount > MonoSingleton<GameController>.Instance.GetMatch3Level(match3Key, Match2Type));
				break;
			}
		}
	}
}
