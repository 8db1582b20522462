/*
 * Serializable cutscene data that pairs a character name and a point name with a direction and a
 * speed.
 */
using System;

namespace Assets.Scripts.Cutscene
{
    [Serializable]
    public struct MoveData
    {
        public string characterName;
        public string point;
        public int direction;
        public float speed;
    }
}
