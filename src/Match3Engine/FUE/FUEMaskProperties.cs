/*
 * Settings for the tutorial mask cut-out. Position and scale are not serialized, because ShowMask
 * sets them at runtime on a copy.
 */
using UnityEngine;

namespace Match3Engine.FUE
{
    [System.Serializable]
    public class FUEMaskProperties
    {
        public bool isOn;
        public Sprite sprite;

        [System.NonSerialized]
        public Vector2 position;
        public Vector2 size;
        public Vector4 slice;
        public Vector2 pivot;
        [System.NonSerialized]
        public Vector2 scale;
        public Vector2 additionalScale;
        public bool flipXY;
        public bool mirrorX;
        public bool mirrorY;
        public float opacity;

        public FUEMaskProperties() { }

        /// <summary>
        /// Copies every field. When slice is non-zero the copy gets a new sprite built from the
        /// same texture and rect with slice as its border, so the mask can draw as a sliced image.
        /// In that case copied.sprite must be set.
        /// </summary>
        public FUEMaskProperties(FUEMaskProperties copied)
        {
            isOn = copied.isOn;
            position = copied.position;
            size = copied.size;
            pivot = copied.pivot;
            scale = copied.scale;
            flipXY = copied.flipXY;
            mirrorX = copied.mirrorX;
            mirrorY = copied.mirrorY;
            opacity = copied.opacity;
            slice = copied.slice;
            sprite = copied.sprite;
            additionalScale = copied.additionalScale;

            if (slice != Vector4.zero)
            {
                var tempSprite = copied.sprite;
                // Builds the sprite with extrude 1, a full-rect mesh and the slice vector as its
                // border.
                sprite = Sprite.Create(tempSprite.texture, tempSprite.rect, tempSprite.pivot, tempSprite.pixelsPerUnit,
                    1, SpriteMeshType.FullRect, slice);
            }
            else
                sprite = copied.sprite;
        }
    }
}
