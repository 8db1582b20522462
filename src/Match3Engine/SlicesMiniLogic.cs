/*
 * Places slice chips of one type, up to a configured total, with at most a configured number on
 * the field at a time. Initialize picks chance, max and total for one of four slice types and
 * seeds a slice at a random slot when none exist. It fetches the matching collecting task once
 * session logic reports it is ready. Update arms a one-shot generation handler whenever more
 * slices are allowed. waitForGeneration keeps a single handler armed until a slice is placed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{

    public class SlicesMiniLogic : LevelMiniLogic
	{
		#region Variables

		int _sliceType = 0;

		int _bornChance = 0;
		int _maxOnField = 0;
		int _total = 0;
		int _bornCount = 0;

		bool waitForGeneration = false;


		/// <summary>
		/// Serialized by Unity, but Initialize overwrites it with the passed type.
		/// </summary>
		[SerializeField] Constants.ChipType chipType;

		CollectingTask _collectTask;

		Coroutine _sliceAddGenCoroutine;

		#endregion

		public void Initialize( Match3Level.FieldData fd, Constants.ChipType chipType )
		{
			base.Initialize( fd );
			_sliceType = (int)chipType;
			this.chipType = chipType;

			// A type without a case, or a null config, leaves all three values at 0, so no slices
			// spawn in Update.
			switch( chipType )
			{
				case Constants.ChipType.Slice_1:
					{
						if( fd.collectSlice1 != null )
						{
							_bornChance = fd.collectSlice1.chance;
							_maxOnField = fd.collectSlice1.max;
							_total = fd.collectSlice1.total;
						}
						break;
					}
				case Constants.ChipType.Slice_2:
					{
						if( fd.collectSlice2 != null )
						{
							_bornChance = fd.collectSlice2.chance;
							_maxOnField = fd.collectSlice2.max;
							_total = fd.collectSlice2.total;
						}
						break;
					}
				case Constants.ChipType.Slice_3:
					{
						if( fd.collectSlice3 != null )
						{
							_bornChance = fd.collectSlice3.chance;
							_maxOnField = fd.collectSlice3.max;
							_total = fd.collectSlice3.total;
						}
						break;
					}
				case Constants.ChipType.Slice_4:
					{
						if( fd.collectSlice4 != null )
						{
							_bornChance = fd.collectSlice4.chance;
							_maxOnField = fd.collectSlice4.max;
							_total = fd.collectSlice4.total;
						}
						break;
					}
			}

			if( FieldAssistant.main.allSlices[_sliceType].Count == 0 )
			{
				AddSliceInRandPos();
			}
			else
			{
				// Existing slices count toward the total; for example, 2 present with a total of 4
				// allows 2 more.
				_bornCount = FieldAssistant.main.allSlices[_sliceType].Count;
			}

			SessionAssistant.OnLogicInitialized += PostInitialize;
		}

		/// <summary>
		/// Left empty; setup needs the overload that takes a chip type.
		/// </summary>
		public override void Initialize( Match3Level.FieldData fd )
		{
		}

		void PostInitialize()
		{
			SessionAssistant.OnLogicInitialized -= PostInitialize;

			var logic = SessionAssistant.logic;
			if( logic != null )
				_collectTask = logic.GetTask( (int)chipType );
		}

		public override void ResetAll()
		{
			base.ResetAll();

			_bornChance = 0;
			_maxOnField = 0;
			_total = 0;
			_bornCount = 0;

			waitForGeneration = false;

			// Clears the lists of all slice types, not just _sliceType.
			foreach( var key in FieldAssistant.main.allSlices )
			{
				key.Value.Clear();
			}

			if( _sliceAddGenCoroutine != null )
				StopCoroutine( _sliceAddGenCoroutine );

			SlotGenerator.GenerationHandler -= ManualSliceGeneration;
		}

		int sliceOnField = 0;

		void Update()
		{
			sliceOnField = FieldAssistant.main.allSlices[_sliceType].Count;

			if( SessionAssistant.IsPlaying && !waitForGeneration && _bornCount < _total && sliceOnField < _maxOnField )
				_sliceAddGenCoroutine = StartCoroutine( AddSliceManualGenAction() );

			// _complete turns true once spawns reach the total, whether or not slices were
			// collected.
			if( !_complete && _bornCount >= _total )
				_complete = true;
		}

		IEnumerator AddSliceManualGenAction()
		{
			waitForGeneration = true;

			SlotGenerator.GenerationHandler += ManualSliceGeneration;

			yield break;
		}


		void ManualSliceGeneration( SlotGenerator slotGen )
		{
			// If the target slot is occupied, the handler stays subscribed and waits for another
			// generator.
			if( slotGen.slotForChip.GetChip() )
			{
				return;
			}

			// Spawn height is 4 + 1.2 × _index, so index 0 gives 4 and index 3 gives 7.6.
			FieldAssistant.main.GetNewSlice( slotGen.slot.x, slotGen.slot.y,
				new Vector3( slotGen.transform.position.x, 4f + 1.2f * slotGen._index, 0f ), _sliceType, 0 );

			_bornCount++;

			SlotGenerator.GenerationHandler -= ManualSliceGeneration;
			waitForGeneration = false;
		}

		void AddSliceInRandPos()
		{
			Slot slot;

			do
			{
				slot = FieldAssistant.main.GetRandomSlotToReplaceChip( true, true, false, null );
			}
			while( slot == null );


			if( slot.GetChip() )
				slot.GetChip().HideChip();

			FieldAssistant.main.GetNewSlice( slot.x, slot.y, slot.transform.position, _sliceType, 0 );

			_bornCount++;

		}

		void OnDestroy()
		{
			SlotGenerator.GenerationHandler -= ManualSliceGeneration;
		}
	}
}
