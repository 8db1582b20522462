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

		public override IEnumerator FinishLevelRoutine()
		{
			UILevelCompleteWindow window =
				UIMainController.Instance.GetWindow<UILevelCompleteWindow>("LevelComplete");
			// Level finish does not complete until the level complete window has fully closed.
			yield return new WaitUntil(window.IsWindowCompletelyClosed);
		}
	}
}
