/*
 * Tracks hidden gnomes on the match-3 field and collects each one once no jelly is left over any
 * cell it covers. Initialize takes the number of cached gnomes as the target. Update runs each
 * frame while this logic and the session are both playing, and rescans the gnome areas only when
 * the cached jelly count changes. Each uncovered gnome is crushed and handed to CollectGnome,
 * which also removes it from the field cache. Once the collected count reaches the target,
 * FinishRoutine waits for the gnome cache to empty before asking the level logic to check
 * completion.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Match3Engine.Core.EventSystem;
using UnityEngine;

namespace Match3Engine
{
    public class HiddenElemMiniLogic : LevelMiniLogic
    {
        private int _prevJelliesCount;

        private int _collectedCount;

        private int _needCount;

        /// <summary>
        /// Starts at -1 and is restored to -1 by ResetAll. Update overwrites it with the session
        /// move count on every playing frame.
        /// </summary>
        protected int _prevMovesCount = -1;

        /// <summary>
        /// CollectGnome removes each collected gnome from the field cache, so this turns true once
        /// every gnome has been collected.
        /// </summary>
        public override bool IsComplete => !FieldAssistant.main.HasCachedItems(typeof(Gnome));

        public int CollectedCount => _collectedCount;

        public int NeedCollectCount => _needCount;

        public override void Initialize(Match3Level.FieldData fd)
        {
            base.Initialize(fd);
            // With no cached gnomes, _needCount keeps its earlier value (0 on a fresh or reset
            // instance), so Update starts FinishRoutine on the first playing frame.
            if (FieldAssistant.main.HasCachedItems(typeof(Gnome)))
            {
                _needCount = FieldAssistant.main.GetCachedItems(typeof(Gnome)).Count;
                _collectedCount = 0;
                _prevJelliesCount = 0;
            }
        }

        public override void ResetAll()
        {
            base.ResetAll();
            _prevMovesCount = -1;
            _prevJelliesCount = 0;
            _collectedCount = 0;
            _needCount = 0;
        }

        protected void Update()
        {
            if (IsPlaying && SessionAssistant.IsPlaying)
            {
                _prevMovesCount = SessionAssistant.MovesCount;
                // This check runs before the jelly scan, so a reached target ends the level even
                // if jellies remain.
                if (_collectedCount >= _needCount)
                {
                    StartCoroutine(FinishRoutine());
                    return;
                }
                int cachedItemsCount = FieldAssistant.main.GetCachedItemsCount(typeof(Jelly));
                // The gnome areas are rescanned only when the jelly count changes, for example
                // from 12 to 11 after a jelly is cleared. Frames with a steady count skip the
                // scan.
                if (cachedItemsCount != _prevJelliesCount)
                {
                    _prevJelliesCount = cachedItemsCount;
                    // The cache is copied to an array first because CollectGnome removes items
                    // from that cache inside this loop.
                    MonoBehaviour[] array = FieldAssistant.main.GetCachedItems(typeof(Gnome)).ToArray();
                    Gnome gnome;
                    for (int i = 0; i < array.Length; i++)
                    {
                        gnome = (Gnome)(object)array[i];
                        bool flag = false;
                        // Both ranges are inclusive: a gnome with start (3,4) and end (4,5) checks
                        // the four cells (3,4), (3,5), (4,4) and (4,5).
                        for (int j = gnome.startX; j <= gnome.endX; j++)
                        {
                            for (int k = gnome.startY; k <= gnome.endY; k++)
                            {
                                if (FieldAssistant.main.GetJelly(j, k))
                                {
                                    flag = true;
                                    break;
                                }
                            }
                            if (flag)
                            {
                                break;
                            }
                        }
                        if (!flag)
                        {
                            gnome.Crush(false);
                            CollectGnome(gnome);
                        }
                    }
                }
            }
        }

        private void CollectGnome(Gnome gnome)
        {
            if (!(gnome == null))
            {
                FieldAssistant.main.RemoveCachedItem(gnome);
                _collectedCount++;
                CollectLevelLogic logic = SessionAssistant.logic;
                CollectItemData itemData = new CollectItemData();
                itemData.id = 11;
                itemData.item = gnome.transform;
                itemData.bornPos = gnome.transform.position;
                // Scale used for the collect item by gnome size: 1 gives 0.24, 2 gives 0.16, 3
                // gives 0.13, and any other size gives 0.48.
                itemData.upScale = (gnome.size == 1) ? 0.24f : (gnome.size == 2) ? 0.16f : (gnome.size == 3) ? 0.13f : 0.48f;
                // If the level logic rejects the collect, only the Gnome component is destroyed
                // here; its GameObject stays.
                if (!logic.Collect(itemData))
                {
                    Object.Destroy(gnome);
                }
            }
        }

        private IEnumerator FinishRoutine()
        {
            // Clearing _playing before waiting is the first step once the target is reached.
            _playing = false;
            while (!IsComplete)
            {
                yield return 0;
            }
            SessionAssistant.logic.CheckComplete();
        }
    }
}
