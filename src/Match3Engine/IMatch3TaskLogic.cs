/*
 * Contract for level task logic. It is an event handler that can be compared with other task
 * logics and carries a settable Prior. It supplies coroutines for finishing the level, running out
 * of time or moves, and LizzardRunAwayRoutine. It also has hooks for level start, quit, extra
 * boosters and the first move, and reports rewards, explosive chain ends and collected items.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Match3Level;

namespace Match3Engine
{
	public interface IMatch3TaskLogic : Core.EventSystem.IEventHandler, System.IComparable<IMatch3TaskLogic>
	{
		int Prior { get; set; }
		
		IEnumerator FinishLevelRoutine();
		IEnumerator NoTimeRoutine();
		IEnumerator NoMovesRoutine();
		IEnumerator LizzardRunAwayRoutine();

		void StartLevel();
		void QuitLevel();
		void SetExtraBoosters();
		void OnFirstMove();

		void SendRewardsAfterConvert(List<LevelReward> rewards);
		void SendRewardsBeforeConvert(List<LevelReward> rewards);
		void SendRewardsData(RewardsData rewardsData);

		void OnExplosiveChainEnd(Vector3 pos, int length);

		void AddCollectItem(int slotId, int count);
	}
}
