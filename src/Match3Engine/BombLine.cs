/*
 * Line bomb that lies horizontally or vertically, with its z rotation taken from DirAngles.
 * ChangeLineDirection is where lineDirection and the rotation are written together, and
 * HandleChangedMovesCount toggles between the two directions. SetFlip mirrors the chip view only
 * for horizontal bombs, and UpdateBombTransformDirection turns the given art according to the
 * front/back side.
 */
using UnityEngine;
using DG.Tweening;
using System;

namespace Match3Engine {
    public class BombLine : BombBase {
        public enum Directions {
            Horisontal,
            Vertical
        }

        private enum BombDirections {
            Front,
            Back
        }

        /// <summary>
        /// Index 0 is the z angle for horizontal and index 1 for vertical, so the array needs at
        /// least two entries.
        /// </summary>
        public float[] DirAngles;

        public Directions lineDirection;

        private BombDirections _bombDir;

        public bool IsFlipped { get; private set; }

        /// <summary>
        /// Back with horizontal turns the art 180° around Y, back with vertical leaves it as is,
        /// and front resets it to zero.
        /// </summary>
        public void UpdateBombTransformDirection(GameObject art) {
            if (art != null) {
                if (_bombDir == BombDirections.Back) {
                    if (lineDirection == Directions.Horisontal)
                        art.transform.localEulerAngles = new Vector3(0, 180, 0);
                } else {
                    art.transform.localEulerAngles = Vector3.zero;
                }
            }
        }

        private void HandleChangedMovesCount() {
            // Inactive bombs keep their direction.
            if (!gameObject.activeSelf)
                return;
            print($"fr id {GetInstanceID()} : {lineDirection}");
            if (lineDirection == Directions.Horisontal) {
                ChangeLineDirection(Directions.Vertical);
            } else if (lineDirection == Directions.Vertical) {
                ChangeLineDirection(Directions.Horisontal);
            }
            print($"to id {GetInstanceID()} : {lineDirection}");
        }

        public void SetFlip(bool flip) {
            // Vertical bombs return here without changing IsFlipped.
            if (lineDirection != Directions.Horisontal) return;
            IsFlipped = flip;
            var x = chipView.transform.localScale.x;
            var y = chipView.transform.localScale.y;
            var z = chipView.transform.localScale.z;
            // The x scale is made negative for a flip and positive otherwise, so repeated calls
            // keep the same state.
            if (flip) chipView.transform.localScale = new Vector3(-Mathf.Abs(x), y, z);
            else chipView.transform.localScale = new Vector3(Mathf.Abs(x), y, z);
        }

        private void CalculateBombDirection() {
            var arr = Enum.GetValues(typeof(BombDirections));
            // Picks Front or Back with equal chance, using a new Random each call.
            _bombDir = (BombDirections) arr.GetValue(new System.Random().Next(arr.Length));
        }

        private void ChangeLineDirection(Directions dir) {
            lineDirection = dir;
            if (lineDirection == Directions.Horisontal)
                transform.localRotation = Quaternion.Euler(0, 0, DirAngles[0]);
            else
                transform.localRotation = Quaternion.Euler(0, 0, DirAngles[1]);
        }
    }
}
