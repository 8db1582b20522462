/*
 * Implements a pooled bomb chip. When its chip is destroyed, it plays crush effects and explodes
 * its own slot and a ring of nearby slots that depends on Radius. It then reports collection,
 * energy and a global event before despawning. Awake hooks the chip's destroy action to
 * DestroyChipFunction and captures the starting Radius and Energy, which OnPoolEnter restores. The
 * pool hooks add the bomb to and remove it from the field's bomb list. OnPoolExit also stamps the
 * birth event count used to ignore destruction during the spawning event.
 */
using UnityEngine;
using System.Collections.Generic;
using EventBus;
using System.Collections;

namespace Match3Engine
{
    public class Bomb : BombBase
	{
		[Range(0, 3)]
		public int Radius = 0;

		public SpriteRenderer Sr;

		public Sprite[] locksSprites;
		public Sprite[] sprites;

		private int initRadius;

		private void Awake()
		{
			if (!Sr)
			{
				Sr = GetComponentInChildren<SpriteRenderer>();
			}

			chip = GetComponent<Chip>();
			chip.powerup = Chip.PowerupType.Bomb;

			// Keeps Radius a valid index into explosionMap, which has four entries, radius 0 to 3.
			Radius = Mathf.Clamp(Radius, 0, 3);

			initRadius = Radius;
			initEnergy = Energy;

			if (chip)
			{
				chip.DestroyChipAction += () =>
				{
					StartCoroutine(DestroyChipFunction());
				};
			}
		}

		protected override IEnumerator DestroyChipFunction()
		{
			// A bomb spawned during the current event cannot explode in that same event. The
			// destroing flag is cleared so the chip can be destroyed later.
			if (birth == SessionAssistant.EventCount)
			{
				chip.destroing = false;
				yield break;
			}

			try
			{
				matching = true;

				var anim = GetComponent<Animation>();
				anim.Play("DestroyAnim");

				yield return new WaitForSeconds(0.1f);

				// Crush effects exist only for radii that have a pool. The blot effect follows 0.2
				// s later and uses the same Radius index.
				if (Radius < PoolManager.Instance.BombCrushEffect_Pools.Count)
				{
					PoolManager.Instance.BombCrushEffect_Pools[Radius].GetObject().Spawn(null, transform.position);

					InvokeHelper.Invoke(DoBlotEffect, 0.2f);
				}

				AudioAssistant.Shot(Constants.BombCrushSounds[Mathf.Min(5, Radius)], 0.5f);

				// The return happens inside the try, so the finally block still clears matching
				// and despawns the bomb.
				if (chip.parentSlot == null)
				{
					if (ResourceManager.GetGeneralSettings().DebugMode2)
					{
						Debug.LogError("[Bomb.DestroyChipFunction] Bomb not in slot");
					}

					matching = false;
					chip.destroing = false;
					yield break;
				}

				int sx = chip.parentSlot.slot.x;
				int sy = chip.parentSlot.slot.y;

				// The bomb's own slot explodes immediately, and the chip is detached from it
				// before the neighbouring slots are processed.
				FieldAssistant.main.GetSlot(sx, sy).ProcessExplode();
				chip.ParentRemove();

				AnimationAssistant.main.Explode(transform.position, (1 + Radius) * 2, 30, 0.4f);

				int[,] map = explosionMap[Radius];

				for (int i = 0; i < map.GetLength(0); i++)
				{
					Slot slot = FieldAssistant.main.GetSlot(sx + map[i, 0], sy + map[i, 1]);

					if (slot != null)
					{
						float dist = Mathf.Sqrt(Mathf.Pow(sx - slot.x, 2) + Mathf.Pow((sy - slot.y), 2));
						// The delay grows with distance and shrinks with radius, so the waves
						// spread outward. For Radius 1, a slot at offset (2, 0) is 2 away and
						// waits 2 / 2 * 0.25 = 0.25 s.
						float time = dist / (Radius + 1) * 0.25f;

						InvokeHelper.Invoke(slot.ProcessExplode, time);
					}
				}

				{
					var logic = SessionAssistant.logic;
					// The collect id is offset by Radius, so Radius 2 reports id 23.
					var data = new CollectItemData
					{
						id = 21 + Radius,
						item = this.transform,
						bornPos = transform.position,
						prefabName = "FlyEnergy"
					};

					logic.Collect(data);
				}

				SessionAssistant.logic.CollectEnergy(Energy, this);

				{
					// Only Bomb is set here; FullComboWay stays unassigned.
					var eventCtx = new EventBlastBombExploded()
					{
						Bomb = this
					};

					// Publish global event
					EventBusCommon.Publish(eventCtx);
				}

				yield return new WaitForSeconds(0.5f);
			}
			finally
			{
				// Both the normal path and the no-slot exit end here with the bomb despawned.
				matching = false;
				Despawn();
			}
		}

		public override void OnPoolEnter()
		{
			base.OnPoolEnter();

			StopAllCoroutines();

			matching = false;

			Radius = initRadius;
			Energy = initEnergy;

			chip.animController.Stop();

			FieldAssistant.main.allBombs.Remove(this);
		}

		public override void OnPoolExit()
		{
			base.OnPoolExit();

			birth = SessionAssistant.EventCount;

			chip.animController.Play("AppearAnim");
			chip.animController.PlayQueued("IdleAnim");

			chip.lockMatch = true;
			chip.lockReplace = true;

			FieldAssistant.main.allBombs.Add(this);
		}

		private void DoBlotEffect()
		{
			var eff = PoolManager.Instance.BombBlotEffect_Pools[Radius].GetObject().Spawn(null, transform.position);
		}

		/// <summary>
		/// Slot offsets for each radius, each row an (x, y) pair relative to the bomb. Each larger
		/// radius repeats the previous list and appends another ring. For example, radius 0 hits
		/// only the four orthogonal neighbours.
		/// </summary>
		internal static int[][,] explosionMap = new int[][,]
		{
	        new int[,]
			{
				 { 0,  1 },
				 { 0, -1 },
				 { 1,  0 },
				 {-1,  0 },
			},

			new int[,]
			{
				 { 0,  1 },
				 { 0, -1 },
				 { 1,  0 },
				 {-1,  0 },
				 {-1, -1 },
				 { 1, -1 },
				 {-1,  1 },
				 { 1,  1 },
				 {-1, -2 },
				 { 0, -2 },
				 { 1, -2 },
				 { 2, -1 },
				 { 2,  0 },
				 { 2,  1 },
				 { 1,  2 },
				 { 0,  2 },
				 {-1,  2 },
				 {-2,  1 },
				 {-2,  0 },
				 {-2, -1 },
			},

			new int[,]
			{
				 { 0,  1 },
				 { 0, -1 },
				 { 1,  0 },
				 {-1,  0 },
				 {-1, -1 },
				 { 1, -1 },
				 {-1,  1 },
				 { 1,  1 },
				 {-1, -2 },
				 { 0, -2 },
				 { 1, -2 },
				 { 2, -1 },
				 { 2,  0 },
				 { 2,  1 },
				 { 1,  2 },
				 { 0,  2 },
				 {-1,  2 },
				 {-2,  1 },
				 {-2,  0 },
				 {-2, -1 },
				 {-2, -2 },
				 { 2, -2 },
				 { 2,  2 },
				 {-2,  2 },
				 {-1, -3 },
				 { 0, -3 },
				 { 1, -3 },
				 { 3, -1 },
				 { 3,  0 },
				 { 3,  1 },
				 { 1,  3 },
				 { 0,  3 },
				 {-1,  3 },
				 {-3,  1 },
				 {-3,  0 },
				 {-3, -1 },
			},

			new int[,]
			{
				 { 0,  1 },
				 { 0, -1 },
				 { 1,  0 },
				 {-1,  0 },
				 {-1, -1 },
				 { 1, -1 },
				 {-1,  1 },
				 { 1,  1 },
				 {-1, -2 },
				 { 0, -2 },
				 { 1, -2 },
				 { 2, -1 },
				 { 2,  0 },
				 { 2,  1 },
				 { 1,  2 },
				 { 0,  2 },
				 {-1,  2 },
				 {-2,  1 },
				 {-2,  0 },
				 {-2, -1 },
				 {-2, -2 },
				 { 2, -2 },
				 { 2,  2 },
				 {-2,  2 },
				 {-1, -3 },
				 { 0, -3 },
				 { 1, -3 },
				 { 3, -1 },
				 { 3,  0 },
				 { 3,  1 },
				 { 1,  3 },
				 { 0,  3 },
				 {-1,  3 },
				 {-3,  1 },
				 {-3,  0 },
				 {-3, -1 },
				 {-3, -2 },
				 {-3, -3 },
				 {-2, -3 },
				 { 2, -3 },
				 { 3, -3 },
				 { 3, -2 },
				 { 3,  2 },
				 { 3,  3 },
				 { 2,  3 },
				 {-2,  3 },
				 {-3,  3 },
				 {-3,  2 },
				 {-2, -4 },
				 {-1, -4 },
				 { 0, -4 },
				 { 1, -4 },
				 { 2, -4 },
				 { 4, -2 },
				 { 4, -1 },
				 { 4,  0 },
				 { 4,  1 },
				 { 4,  2 },
				 { 2,  4 },
				 { 1,  4 },
				 { 0,  4 },
				 {-1,  4 },
				 {-2,  4 },
				 {-4,  2 },
				 {-4,  1 },
				 {-4,  0 },
				 {-4, -1 },
				 {-4, -2 }
			},
		};
	}
}
