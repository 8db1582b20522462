using System.Collections;
using Assets.Scripts.Cutscene;
using Chests;
using UnityEngine;

namespace Chests
{
	[NodeGroup("Chests")]
	public class ChestMatch3TaskLogic : Match3TaskLogicEventPart
	{
		protected ChestEventItem m_ChestItem;

		/// <summary>
		/// EventItem is expected to be a ChestEventItem; any other type makes this cast throw.
		/// </summary>
		public override void OnInit()
		{
			m_ChestItem = (ChestEventItem)EventItem;
		}

		/// <summary>
		/// A won level of the chest's own track (type and key) locks its chest, ready to open, on
		/// every step-th level; the level counter has already moved on here.
		/// </summary>
		public override void SendRewardsAfterConvert(System.Collections.Generic.List<Match3Level.LevelReward> rewards)
		{
			base.SendRewardsAfterConvert(rewards);
			m_ChestItem.SetChestState(Match3Engine.LevelLoadController.Match2Type, Match3Engine.LevelLoadController.LevelKey);
		}

		public override IEnumerator FinishLevelRoutine()
		{
			UILevelCompleteWindow window =
				UIMainController.Instance.GetWindow<UILevelCompleteWindow>("LevelComplete");
			// Level finish does not complete until the level complete window has fully closed.
			yield return new WaitUntil(window.IsWindowCompletelyClosed);
		}
	}
}
