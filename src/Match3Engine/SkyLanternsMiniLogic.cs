/*
 * Spawns sky lanterns of one type, up to a configured total, with at most a configured number on
 * the field at once. Initialize reads chance, max and total for the type and seeds one lantern at
 * a random slot if none exist. It defers the collecting-task lookup until session logic is ready.
 * While playing, each Update can arm a one-shot handler on SlotGenerator.GenerationHandler that
 * drops one lantern from the next generator with an empty slot. _waitForGeneration keeps only one
 * handler armed at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{

    public class SkyLanternsMiniLogic : LevelMiniLogic
    {
		#region Variables

		int _skyLanternType = 0;

		int _bornChance = 0;
		int _maxOnField = 0;
		int _total = 0;
		int _bornCount = 0;

		bool _waitForGeneration = false;


		Constants.ChipType _chipType;

		CollectingTask _collectTask;

		Coroutine _skyLanternAddGenCoroutine;

		#endregion

		public void Initialize( Match3Level.FieldData fd, Constants.ChipType chipType )
		{
			base.Initialize( fd );
			// The int value of the type indexes FieldAssistant.main.allSkyLanterns throughout.
			_skyLanternType = (int)chipType;
			_chipType = chipType;

			// A null config, or a type with no case, leaves chance, max and total at 0, so Update
			// never spawns.
			switch( chipType )
			{
				case Constants.ChipType.SkyLanterns_0:
					{
						if( fd.collectSkyLantern0 != null )
						{
							_bornChance = fd.collectSkyLantern0.chance;
							_maxOnField = fd.collectSkyLantern0.max;
							_total = fd.collectSkyLantern0.total;
						}
						break;
					}
				case Constants.ChipType.SkyLanterns_1:
					{
						if( fd.collectSkyLantern1 != null )
						{
							_bornChance = fd.collectSkyLantern1.chance;
							_maxOnField = fd.collectSkyLantern1.max;
							_total = fd.collectSkyLantern1.total;
						}
						break;
					}
				case Constants.ChipType.SkyLanterns_2:
					{
						if( fd.collectSkyLantern2 != null )
						{
							_bornChance = fd.collectSkyLantern2.chance;
							_maxOnField = fd.collectSkyLantern2.max;
							_total = fd.collectSkyLantern2.total;
						}
						break;
					}
				case Constants.ChipType.SkyLanterns_3:
					{
						if( fd.collectSkyLantern3 != null )
						{
							_bornChance = fd.collectSkyLantern3.chance;
							_maxOnField = fd.collectSkyLantern3.max;
							_total = fd.collectSkyLantern3.total;
						}
						break;
					}
				case Constants.ChipType.SkyLanterns_4:
					{
						if( fd.collectSkyLantern4 != null )
						{
							_bornChance = fd.collectSkyLantern4.chance;
							_maxOnField = fd.collectSkyLantern4.max;
							_total = fd.collectSkyLantern4.total;
						}
						break;
					}
				case Constants.ChipType.SkyLanterns_5:
					{
						if( fd.collectSkyLantern5 != null )
						{
							_bornChance = fd.collectSkyLantern5.chance;
							_maxOnField = fd.collectSkyLantern5.max;
							_total = fd.collectSkyLantern5.total;
						}
						break;
					}
					case Constants.ChipType.SkyLanterns_All:
					{
						if( fd.collectSkyLanternAll != null )
						{
							_bornChance = fd.collectSkyLanternAll.chance;
							_maxOnField = fd.collectSkyLanternAll.max;
							_total = fd.collectSkyLanternAll.total;
						}
						break;
					}
			}

			// Lanterns already placed count as born, so 3 preset lanterns with a total of 5 allow
			// only 2 more spawns. With none present, one is seeded now and counts as the first.
			if( FieldAssistant.main.allSkyLanterns[_skyLanternType].Count == 0 )
			{
				AddSkyLanternInRandPos();
			}
			else
			{
				_bornCount = FieldAssistant.main.allSkyLanterns[_skyLanternType].Count;
			}

			// PostInitialize removes itself on its first call, so the task lookup runs once per
			// Initialize.
			SessionAssistant.OnLogicInitialized += PostInitialize;
		}

		/// <summary>
		/// Does nothing; this logic is set up only through the overload that takes a chip type.
		/// </summary>
		public override void Initialize( Match3Level.FieldData fd )
		{
		}

		void PostInitialize()
		{
			SessionAssistant.OnLogicInitialized -= PostInitialize;

			var logic = SessionAssistant.logic;
			if( logic != null )
				_collectTask = logic.GetTask( (int)_chipType );
		}

		public override void ResetAll()
		{
			base.ResetAll();

			_bornChance = 0;
			_maxOnField = 0;
			_total = 0;
			_bornCount = 0;

			_waitForGeneration = false;

			// Clears the lists of every lantern type, not only this logic's type.
			foreach( var key in FieldAssistant.main.allSkyLanterns )
			{
				key.Value.Clear();
			}

			if( _skyLanternAddGenCoroutine != null )
				StopCoroutine( _skyLanternAddGenCoroutine );

			SlotGenerator.GenerationHandler -= ManualSkyLanternGeneration;
		}

		int skyLanternOnField = 0;

		public void Update()
		{
			skyLanternOnField = FieldAssistant.main.allSkyLanterns[_skyLanternType].Count;

			if( SessionAssistant.IsPlaying && !_waitForGeneration && _bornCount < _total && skyLanternOnField < _maxOnField )
				_skyLanternAddGenCoroutine = StartCoroutine( AddSkyLanternManualGenAction() );

			// Completion means every lantern has been spawned, not collected.
			if( !_complete && _bornCount >= _total )
				_complete = true;
		}

		/// <summary>
		/// There is no yield before the end, so this sets the flag and subscribes in one step. The
		/// flag stops Update from starting it again until a lantern is placed.
		/// </summary>
		IEnumerator AddSkyLanternManualGenAction()
		{
			_waitForGeneration = true;

			SlotGenerator.GenerationHandler += ManualSkyLanternGeneration;

			yield break;
		}


		void ManualSkyLanternGeneration( SlotGenerator slotGen )
		{
			// A generator whose target slot already holds a chip is skipped, and the handler stays
			// armed for the next one.
			if( slotGen.slotForChip.GetChip() )
			{
				return;
			}

			// Spawn height is 4 + 1.2 × _index, so index 2 gives 6.4.
			FieldAssistant.main.GetNewSkyLanterns( slotGen.slot.x, slotGen.slot.y,
				new Vector3( slotGen.transform.position.x, 4f + 1.2f * slotGen._index, 0f ), _skyLanternType, 0 );

			_bornCount++;

			// One lantern per armed cycle: unsubscribing and clearing the flag lets Update arm
			// again.
			SlotGenerator.GenerationHandler -= ManualSkyLanternGeneration;
			_waitForGeneration = false;
		}

		void AddSkyLanternInRandPos()
		{
			Slot slot;

			do
			{
				// Requests repeat until a slot comes back; any chip already there is hidden before
				// the lantern takes its place.
				slot = FieldAssistant.main.GetRandomSlotToReplaceChip( true, true, false, null );
			}
			while( slot == null );


			if( slot.GetChip() )
				slot.GetChip().HideChip();

			FieldAssistant.main.GetNewSkyLanterns( slot.x, slot.y, slot.transform.position, _skyLanternType, 0 );

			_bornCount++;

		}

		void OnDestroy()
		{
			SlotGenerator.GenerationHandler -= ManualSkyLanternGeneration;
		}
	}
}
