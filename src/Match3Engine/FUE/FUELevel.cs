/*
 * Serializable pairing of a mechanic with a level condition.
 */
using System;

namespace Match3Engine.FUE
{
    [Serializable]
    public class FUELevel
    {
        public FUEMechanic mechanic;
        public LevelCondition condition;
    }
}
