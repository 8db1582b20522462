/*
 * Compares Vector2 keys with Unity's == operator, which tolerates tiny differences, and hashes
 * them with Vector2.GetHashCode.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine {
    public class Vector2EqualityComparer : IEqualityComparer<Vector2> {
        public bool Equals(Vector2 x, Vector2 y) {
            return x == y;
        }

        public int GetHashCode(Vector2 obj) {
            return obj.GetHashCode();
        }
    }
}
