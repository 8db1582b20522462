/*
 * Runs levels whose goal is to collect things. Initialize builds one collecting task for each goal
 * present in the level's field data, one for diamond ground cells, and one for each hidden-element
 * or lizard mini logic. It then gives every main task a slot on the HUD collect panel. Collect
 * hands each collected item to the first unfinished task with the same target id. Main tasks
 * report progress to the HUD through events, and the last completion can start the finish-level
 * routine. Static helpers build the game object shown for a collected chip, and the no-moves and
 * no-time routines open a window that lists the main tasks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
	public class CollectLevelLogic : LevelLogic
	{
		public static bool canFlyChip = true;

		/// <summary>
		/// Created on the first read of IsCompleteWithoutFly and then reused by every instance, so
		/// each read doesn't build a new lambda.
		/// </summary>
		private static Predicate<CollectingTask> isTaskComplete;

		/// <summary>
		/// Created in Awake and filled only through AddTask, so it is null until Awake has run.
		/// </summary>
		public List<CollectingTask> TaskList { get; private set; }

		public override bool IsPlaying => true;

		/// <summary>
		/// Checks each task's CompleteProcces, while IsCompleteWithoutFly checks Complete. With no
		/// tasks, the result depends only on the mini logics.
		/// </summary>
		public override bool IsComplete
		{
			get
			{
				for (int i = 0; i < TaskList.Count; i++)
				{
					if (!TaskList[i].CompleteProcces)
					{
						return false;
					}
				}
				return IsAllMiniLogicsComplete();
			}
		}

		/// <summary>
		/// TrueForAll returns true for an empty list, so a level with no tasks counts as complete
		/// here.
		/// </summary>
		public bool IsCompleteWithoutFly
		{
			get
			{
				List<CollectingTask> arg = TaskList;
				if (isTaskComplete == null)
				{
					isTaskComplete = (CollectingTask task) => task.Complete;
				}
				return arg.TrueForAll(isTaskComplete);
			}
		}

		/// <summary>
		/// A prefab name takes priority: that prefab's child sprite renderers are raised 800
		/// sorting orders. Otherwise the code tries the "CollectChip_{id}" item, then a clone of
		/// the concrete sprite renderer. The position is bornPos if it is set, else the item's
		/// position. The position is then shifted along z by the item's x+y: an item at (2, 3)
		/// moves 0.05 along Vector3.back.
		/// </summary>
		public static GameObject CreateCollectChip(CollectItemData data)
		{
			GameObject gameObject = null;
			if (!string.IsNullOrEmpty(data.prefabName))
			{
				gameObject = ContentAssistant.main.GetItem(data.prefabName);
				SpriteRenderer[] componentsInChildren = gameObject.GetComponentsInChildren<SpriteRenderer>();
				SpriteRenderer[] array = componentsInChildren;
				foreach (SpriteRenderer spriteRenderer in array)
				{
					spriteRenderer.sortingOrder += 800;
				}
			}
			else
			{
				gameObject = ContentAssistant.main.GetItem($"CollectChip_{data.id}");
				if (gameObject == null)
				{
					gameObject = CreateCollectChip(data.id, data.item, data.concreteSpriteRenderer);
				}
				if (data.copyItemLocalScale)
				{
					gameObject.transform.localScale = data.item.localScale;
				}
			}
			if (data.bornPos.HasValue)
			{
				gameObject.transform.position = data.bornPos.Value;
			}
			else
			{
				gameObject.transform.position = data.item.position;
			}
			if (data.item != null)
			{
				gameObject.transform.position += Vector3.back * 0.01f * (data.item.position.x + data.item.position.y);
			}
			return gameObject;
		}

		/// <summary>
		/// Returns null when there is no concrete sprite renderer to copy. Otherwise it builds a
		/// "Chip_Clone" root on the Match3Field layer with an "Art" child that copies the sprite
		/// and color at sorting order 300. Sky lantern ids get a fixed art scale of 0.715 instead
		/// of the source scale.
		/// </summary>
		public static GameObject CreateCollectChip(int id, Transform item, SpriteRenderer concreteSpriteRenderer)
		{
			if (concreteSpriteRenderer != null)
			{
				GameObject gameObject = new GameObject("Chip_Clone");
				GameObject gameObject2 = new GameObject("Art");
				gameObject2.transform.SetParent(gameObject.transform);
				SpriteRenderer spriteRenderer = gameObject2.AddComponent<SpriteRenderer>();
				gameObject.layer = LayerMask.NameToLayer("Match3Field");
				spriteRenderer.sortingOrder = 300;
				spriteRenderer.color = concreteSpriteRenderer.color;
				spriteRenderer.sprite = concreteSpriteRenderer.sprite;
				spriteRenderer.transform.localScale = ((!Utils.IsSkyLantern(id)) ? concreteSpriteRenderer.transform.localScale : new Vector3(0.715f, 0.715f, 0.715f));
				gameObject.transform.position = concreteSpriteRenderer.transform.position;
				gameObject.transform.localScale = concreteSpriteRenderer.transform.localScale;
				return gameObject;
			}
			return null;
		}

		/// <summary>
		/// Must exist before Initialize, which adds tasks right away.
		/// </summary>
		private void Awake()
		{
			TaskList = new List<CollectingTask>();
		}

		private void OnDestroy()
		{
			// Walks backwards so that RemoveAt never shifts an entry that has not yet been
			// visited.
			for (int num = TaskList.Count - 1; 0 <= num; num--)
			{
				TaskList[num].Dispose();
				TaskList.RemoveAt(num);
			}
		}

		public void AddTask(CollectingTask task)
		{
			// Only main tasks are subscribed and shown on the HUD, but every task in the list
			// still counts toward IsComplete.
			if (task.Main)
			{
				task.OnUpdate += OnTaskUpdate;
				task.OnComplete += OnTaskComplete;
			}
			TaskList.Add(task);
		}

		public void RemoveTask(CollectingTask task)
		{
			// Mirrors AddTask, so a main task's handlers are dropped along with the task.
			if (task.Main)
			{
				task.OnUpdate -= OnTaskUpdate;
				task.OnComplete -= OnTaskComplete;
			}
			TaskList.Remove(task);
		}

		/// <summary>
		/// Returns the first task with this target id, or null. The loop condition stops the search
		/// at the first match.
		/// </summary>
		public CollectingTask GetTask(int target)
		{
			CollectingTask result = null;
			for (int i = 0; result == null && i < TaskList.Count; i++)
			{
				if (TaskList[i].TargetId == target)
				{
					result = TaskList[i];
				}
			}
			return result;
		}

		/// <summary>
		/// Builds a new list on each call, so callers may keep or change it without affecting
		/// TaskList.
		/// </summary>
		public List<CollectingTask> GetMainTaskList()
		{
			List<CollectingTask> list = new List<CollectingTask>();
			for (int i = 0; i < TaskList.Count; i++)
			{
				if (TaskList[i].Main)
				{
					list.Add(TaskList[i]);
				}
			}
			return list;
		}

		private void OnTaskUpdate(CollectingTask task)
		{
			// The HUD slot is keyed by target id, matching the slot added in Initialize.
			HUDController.SetCollectPanelSlotData(task.TargetId, task.Collected, task.Need);
		}

		private void OnTaskComplete(CollectingTask task)
		{
			// Unsubscribes the finished task so it sends no further updates.
			if (task.Main)
			{
				task.OnUpdate -= OnTaskUpdate;
				task.OnComplete -= OnTaskComplete;
			}
			// IsFinished keeps the finish routine from starting while the level is already
			// finished.
			if (IsComplete && !IsFinished)
			{
				StartCoroutine(FinishLevelRoutine());
			}
		}

		/// <summary>
		/// If two tasks share an id, the later one receives items only after the earlier one is
		/// Complete. Returns false when no unfinished task matches.
		/// </summary>
		public override bool Collect(CollectItemData data)
		{
			for (int i = 0; i < TaskList.Count; i++)
			{
				if (TaskList[i].TargetId == data.id && !TaskList[i].Complete)
				{
					StartCoroutine(TaskList[i].CollectAction(data));
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Ignores completion, unlike Collect: it is true for any task with this id, finished or
		/// not.
		/// </summary>
		public bool CollectionItem(int id)
		{
			for (int i = 0; i < TaskList.Count; i++)
			{
				if (TaskList[i].TargetId == id)
				{
					return true;
				}
			}
			return false;
		}

		public override void Initialize(Match3Level.FieldData fd)
		{
			// The base call runs first; miniLogics is read further down.
			base.Initialize(fd);
			// The order of the AddTask calls sets the TaskList order, which decides the HUD slot
			// order and which task GetTask and Collect find first. Toy, slice, lantern and carry
			// goals use total; chip goals use their colorId and count; the other goals use need.
			if (fd.collectToy1 != null)
			{
				AddTask(new PanelCollectingTask(50, fd.collectToy1.total));
			}
			if (fd.collectToy2 != null)
			{
				AddTask(new PanelCollectingTask(51, fd.collectToy2.total));
			}
			if (fd.collectToy3 != null)
			{
				AddTask(new PanelCollectingTask(52, fd.collectToy3.total));
			}
			if (fd.collectToy4 != null)
			{
				AddTask(new PanelCollectingTask(53, fd.collectToy4.total));
			}
			if (fd.collectToy5 != null)
			{
				AddTask(new PanelCollectingTask(54, fd.collectToy5.total));
			}
			if (fd.collectToy6 != null)
			{
				AddTask(new PanelCollectingTask(55, fd.collectToy6.total));
			}
			if (fd.collectSlice1 != null)
			{
				AddTask(new PanelCollectingTask(70, fd.collectSlice1.total));
			}
			if (fd.collectSlice2 != null)
			{
				AddTask(new PanelCollectingTask(71, fd.collectSlice2.total));
			}
			if (fd.collectSlice3 != null)
			{
				AddTask(new PanelCollectingTask(72, fd.collectSlice3.total));
			}
			if (fd.collectSlice4 != null)
			{
				AddTask(new PanelCollectingTask(73, fd.collectSlice4.total));
			}
			if (fd.collectSkyLantern0 != null)
			{
				AddTask(new PanelCollectingTask(200, fd.collectSkyLantern0.total));
			}
			if (fd.collectSkyLantern1 != null)
			{
				AddTask(new PanelCollectingTask(201, fd.collectSkyLantern1.total));
			}
			if (fd.collectSkyLantern2 != null)
			{
				AddTask(new PanelCollectingTask(202, fd.collectSkyLantern2.total));
			}
			if (fd.collectSkyLantern3 != null)
			{
				AddTask(new PanelCollectingTask(203, fd.collectSkyLantern3.total));
			}
			if (fd.collectSkyLantern4 != null)
			{
				AddTask(new PanelCollectingTask(204, fd.collectSkyLantern4.total));
			}
			if (fd.collectSkyLantern5 != null)
			{
				AddTask(new PanelCollectingTask(205, fd.collectSkyLantern5.total));
			}
			if (fd.collectSkyLanternAll != null)
			{
				AddTask(new PanelCollectingTask(206, fd.collectSkyLanternAll.total));
			}
			if (fd.carryChips != null)
			{
				AddTask(new PanelCollectingTask(8, fd.carryChips.total));
			}
			if (fd.collectChip3 != null)
			{
				AddTask(new PanelCollectingTask(fd.collectChip3.colorId, fd.collectChip3.count));
			}
			if (fd.collectChip2 != null)
			{
				AddTask(new PanelCollectingTask(fd.collectChip2.colorId, fd.collectChip2.count));
			}
			if (fd.collectChip1 != null)
			{
				AddTask(new PanelCollectingTask(fd.collectChip1.colorId, fd.collectChip1.count));
			}
			if (fd.collectLocks != null)
			{
				AddTask(new PanelCollectingTask(30, fd.collectLocks.need));
			}
			if (fd.collectBlisters != null)
			{
				AddTask(new PanelCollectingTask(26, fd.collectBlisters.need));
			}
			if (fd.collectStones != null)
			{
				AddTask(new PanelCollectingTask(28, fd.collectStones.need));
			}
			if (fd.collectEggChicken != null)
			{
				AddTask(new PanelCollectingTask(32, fd.collectEggChicken.need));
			}
			if (fd.collectGoodsKit != null)
			{
				AddTask(new PanelCollectingTask(18, fd.collectGoodsKit.need));
			}
			if (fd.collectBeehives != null)
			{
				AddTask(new PanelCollectingTask(22, fd.collectBeehives.need));
			}
			if (fd.collectBigToy1 != null)
			{
				AddTask(new PanelCollectingTask(90, fd.collectBigToy1.need));
			}
			if (fd.collectBigToy2 != null)
			{
				AddTask(new PanelCollectingTask(91, fd.collectBigToy2.need));
			}
			if (fd.collectBigToy3 != null)
			{
				AddTask(new PanelCollectingTask(92, fd.collectBigToy3.need));
			}
			if (fd.collectBigToy4 != null)
			{
				AddTask(new PanelCollectingTask(93, fd.collectBigToy4.need));
			}
			if (fd.collectBigToy5 != null)
			{
				AddTask(new PanelCollectingTask(94, fd.collectBigToy5.need));
			}
			if (fd.collectBigToy6 != null)
			{
				AddTask(new PanelCollectingTask(95, fd.collectBigToy6.need));
			}
			// Counts cells whose ground name contains "DIAMONDS". Three such cells give a task
			// needing 3, and none gives no task.
			int num = 0;
			foreach (Match3Level.LineData line in fd.lines)
			{
				foreach (Match3Level.CellData cell in line.cells)
				{
					if (!string.IsNullOrEmpty(cell.ground) && cell.ground.IndexOf("DIAMONDS") != -1)
					{
						num++;
					}
				}
			}
			if (0 < num)
			{
				AddTask(new PanelCollectingTask(12, num));
			}
			if (miniLogics.Count > 0)
			{
				foreach (LevelMiniLogic miniLogic in miniLogics)
				{
					// Hidden-element logics get the photopart task type. Mini logics of other
					// types add no task.
					if (miniLogic is HiddenElemMiniLogic)
					{
						AddTask(new PhotopartPanelCollectingTask(11, (miniLogic as HiddenElemMiniLogic).NeedCollectCount));
					}
					else if (miniLogic is LizardMiniLogic)
					{
						AddTask(new PanelCollectingTask(15, (miniLogic as LizardMiniLogic).NeedCollectCount));
					}
				}
			}
			// Runs after every task is added, so the HUD slots follow the final TaskList order.
			for (int i = 0; i < TaskList.Count; i++)
			{
				if (TaskList[i].Main)
				{
					HUDController.AddSlotToCollectPanel(TaskList[i].TargetId, TaskList[i].Need);
				}
			}
		}

		protected override IEnumerator NoMovesRoutine()
		{
			// Pauses the session, then waits for the field to hide before opening the window. The
			// last argument tells the window whether any timer bombs are on the field.
			MonoSingleton<SessionAssistant>.Instance.PauseSession();
			yield return StartCoroutine(MonoSingleton<FieldCamera>.Instance.HideFieldRoutine());
			UIOutOfMovesWindow window = UIMainController.Instance.GetWindow<UIOutOfMovesWindow>("OutOfMoves");
			window.SetData(GetMainTaskList(), _failsCount, FieldAssistant.main.allTimerBombs.Count > 0);
			window.OpenWindow();
		}

		protected override IEnumerator NoTimeRoutine()
		{
			// Same order as NoMovesRoutine, but without the timer-bomb flag.
			MonoSingleton<SessionAssistant>.Instance.PauseSession();
			yield return StartCoroutine(MonoSingleton<FieldCamera>.Instance.HideFieldRoutine());
			UITimeUpWindow window = UIMainController.Instance.GetWindow<UITimeUpWindow>("TimeUp");
			window.SetData(GetMainTaskList(), _failsCount);
			window.OpenWindow();
		}
	}
}
