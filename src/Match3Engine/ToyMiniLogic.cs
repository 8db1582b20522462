/*
 * Manages spawning of toy chips for one of six toy types. It reads the type's chance, per-field
 * maximum and total, seeds one toy at a random slot when the field has none, and then feeds
 * further toys in through slot generators. While the session plays and both limits allow, Update
 * arms ManualToyGeneration on SlotGenerator.GenerationHandler. That handler drops a single toy
 * from the first generator with an empty slot, then disarms itself. The collecting task for the
 * type is fetched after SessionAssistant signals that logic is initialized.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{

    public class ToyMiniLogic : LevelMiniLogic
    {
        #region Variables

        /// <summary>
        /// Int form of the toy chip type; it indexes FieldAssistant.main.allToys.
        /// </summary>
        int _toyType = 0;

        int _bornChance = 0;
        int _maxOnField = 0;
        int _total = 0;
        int _bornCount = 0;

        /// <summary>
        /// True while ManualToyGeneration is subscribed, which stops a second handler from being
        /// armed.
        /// </summary>
        bool waitForGeneration = false;


        [SerializeField] Constants.ChipType chipType;

        CollectingTask _collectTask;

        Coroutine _toyAddGenCoroutine;

        #endregion

        public void Initialize( Match3Level.FieldData fd, Constants.ChipType chipType )
        {
            base.Initialize( fd );
            _toyType = (int)chipType;
            this.chipType = chipType;

            // Only the six toy types have cases. Any other type, or a null config, leaves chance,
            // max and total at 0, and with a total of 0 Update never starts generation.
            switch( chipType )
            {
                case Constants.ChipType.Toy_1:
                {
                    if( fd.collectToy1 != null )
                    {
                        _bornChance = fd.collectToy1.chance;
                        _maxOnField = fd.collectToy1.max;
                        _total = fd.collectToy1.total;
                    }
                    break;
                }
                case Constants.ChipType.Toy_2:
                {
                    if( fd.collectToy2 != null )
                    {
                        _bornChance = fd.collectToy2.chance;
                        _maxOnField = fd.collectToy2.max;
                        _total = fd.collectToy2.total;
                    }
                    break;
                }
                case Constants.ChipType.Toy_3:
                {
                    if( fd.collectToy3 != null )
                    {
                        _bornChance = fd.collectToy3.chance;
                        _maxOnField = fd.collectToy3.max;
                        _total = fd.collectToy3.total;
                    }
                    break;
                }
                case Constants.ChipType.Toy_4:
                {
                    if( fd.collectToy4 != null )
                    {
                        _bornChance = fd.collectToy4.chance;
                        _maxOnField = fd.collectToy4.max;
                        _total = fd.collectToy4.total;
                    }
                    break;
                }
                case Constants.ChipType.Toy_5:
                {
                    if( fd.collectToy5 != null )
                    {
                        _bornChance = fd.collectToy5.chance;
                        _maxOnField = fd.collectToy5.max;
                        _total = fd.collectToy5.total;
                    }
                    break;
                }
                case Constants.ChipType.Toy_6:
                {
                    if( fd.collectToy6 != null )
                    {
                        _bornChance = fd.collectToy6.chance;
                        _maxOnField = fd.collectToy6.max;
                        _total = fd.collectToy6.total;
                    }
                    break;
                }
            }

            // Toys already on the field are treated as born: with 2 present and a total of 5,
            // Update spawns at most 3 more. An empty field gets one toy at once, which makes
            // _bornCount 1.
            if( FieldAssistant.main.allToys[_toyType].Count == 0 )
            {
                AddToyInRandPos();
            }
            else
            {
                _bornCount = FieldAssistant.main.allToys[_toyType].Count;
            }

            // PostInitialize unsubscribes itself, so a later OnLogicInitialized does not fetch the
            // task again.
            SessionAssistant.OnLogicInitialized += PostInitialize;
        }

        /// <summary>
        /// No-op; this logic is configured through the two-argument Initialize.
        /// </summary>
        public override void Initialize(Match3Level.FieldData fd)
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

            // Empties the toy lists of every type held in allToys.
            foreach( var key in FieldAssistant.main.allToys )
            {
                key.Value.Clear();
            }

            if( _toyAddGenCoroutine != null )
                StopCoroutine( _toyAddGenCoroutine );

            SlotGenerator.GenerationHandler -= ManualToyGeneration;
        }

        int toyOnField = 0;

        void Update()
        {
            toyOnField = FieldAssistant.main.allToys[_toyType].Count;

            // Both limits must allow a spawn: the spawned count must be under the total and the
            // on-field count under the max. With max 2 and 2 toys present, nothing spawns until
            // allToys shrinks.
            if( SessionAssistant.IsPlaying && !waitForGeneration && _bornCount < _total && toyOnField < _maxOnField )
                _toyAddGenCoroutine = StartCoroutine( AddToyManualGenAction() );

            if( !_complete && _bornCount >= _total )
                _complete = true;
        }

        /// <summary>
        /// Runs to its end on the first step, so the handler is armed at once.
        /// </summary>
        IEnumerator AddToyManualGenAction()
        {
            waitForGeneration = true;

            SlotGenerator.GenerationHandler += ManualToyGeneration;

            yield break;
        }


        void ManualToyGeneration( SlotGenerator slotGen )
        {
            // A generator whose target slot is occupied is ignored, and the handler stays armed.
            if( slotGen.slotForChip.GetChip() )
            {
                return;
            }

            // y is 4 + 1.2 × _index, so index 1 gives 5.2.
            FieldAssistant.main.GetNewToy( slotGen.slot.x, slotGen.slot.y,
                new Vector3( slotGen.transform.position.x, 4f + 1.2f * slotGen._index, 0f ), _toyType, 0 );

            _bornCount++;

            SlotGenerator.GenerationHandler -= ManualToyGeneration;
            waitForGeneration = false;
        }

        void AddToyInRandPos()
        {
            Slot slot;

            do
            {
                // Asks for random slots until one is returned; any chip already there is hidden
                // first.
                slot = FieldAssistant.main.GetRandomSlotToReplaceChip( true, true, false, null );
            }
            while( slot == null );


            if( slot.GetChip() )
                slot.GetChip().HideChip();

            FieldAssistant.main.GetNewToy( slot.x, slot.y, slot.transform.position, _toyType, 0 );

            _bornCount++;

        }

        void OnDestroy()
        {
            SlotGenerator.GenerationHandler -= ManualToyGeneration;
        }
    }
}
