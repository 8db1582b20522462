/*
 * Marks a slot as water and draws its border tile. Once slot is set, Initialize flags each
 * direction in Utils.DirMap as a border where the neighbouring cell has no water, then refreshes
 * the tile.
 */
using UnityEngine;

namespace Match3Engine {
    public class Water : MonoBehaviour {
        public Slot slot;

        private BorderedTile tile;

        private void Awake() {
            FieldAssistant.main.CacheItem(this);
            tile = GetComponent<BorderedTile>();
        }

        private void OnDestroy() {
            FieldAssistant.main.RemoveCachedItem(this);
        }

        public void Initialize() {
            DetectBorders();
        }

        private void DetectBorders() {
            if (!slot) {
                return;
            }

            foreach (var it in Utils.DirMap) {
                var map = it.Value;
                var otherWater = FieldAssistant.main.GetWater(slot.x + map[0], slot.y + map[1]);
                tile.Env[it.Key] = !otherWater;
            }

            tile.UpdateState();
        }
    }
}
