/*
 * Chooses the corner border sprites for a ground tile from the neighbour flags in Env. UpdateState
 * combines each corner's neighbour keys into a bit mask and looks the mask up in that corner's
 * mask list. On a match it shows the sprite at the same index; otherwise it hides the corner.
 * Awake must run first, because it builds the table that maps each corner to its sprite array.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

namespace Match3Engine
{
    public class BorderedTile : MonoBehaviour
    {
        /// <summary>
        /// Neighbour flags keyed by direction value. Keys are OR-ed together as bits, so each key
        /// should be a distinct bit, and every key that UpdateState reads must be present or the
        /// dictionary indexer throws.
        /// </summary>
        public Dictionary<int, bool> Env = new Dictionary<int, bool>(8);

        public System.Collections.BitArray Map;

        public Sprite[] ltBorderSprites;
        public Sprite[] lbBorderSprites;
        public Sprite[] rtBorderSprites;
        public Sprite[] rbBorderSprites;
        public SpriteRenderer[] borders;

        private Dictionary<Utils.TileBorder, Sprite[]> borderSprites;

        void Awake()
        {
            borderSprites = new Dictionary<Utils.TileBorder, Sprite[]>
            {
                { Utils.TileBorder.LeftTop, ltBorderSprites },
                { Utils.TileBorder.LeftBottom, lbBorderSprites },
                { Utils.TileBorder.RightTop, rtBorderSprites },
                { Utils.TileBorder.RightBottom, rbBorderSprites }
            };
        }

        public void UpdateState()
        {
            int mask = 0;
            foreach (KeyValuePair<Utils.TileBorder, int[]> kvp in Utils.GroundBorderNears)
            {
                Utils.TileBorder border = kvp.Key;
                int[] nears = kvp.Value;
                mask = 0;

                foreach (int near in nears)
                {
                    if (Env[near])
                    {
                        // For example, if a corner checks keys 1 and 2 and only 2 is set, the mask
                        // is 2.
                        mask |= near;
                    }
                }

                // A corner with no renderer assigned is skipped after its mask is computed.
                if (borders[(int)border] == null)
                {
                    continue;
                }

                int[] masks = Utils.GroundBorderMasks[border];

                // Each corner's sprite array is index-aligned with its mask array, so a match at
                // position j selects sprite j.
                int j = System.Array.IndexOf(masks, mask);

                if (j >= 0)
                {
                    borders[(int)border].sprite = borderSprites[border][j];
                    borders[(int)border].color = Color.white;
                }
                else
                {
                    // A clear colour hides the corner while its renderer stays enabled.
                    borders[(int)border].color = Color.clear;
                }
            }
        }
    }
}
