/*
 * Serializable cutscene entry naming a sound clip by path, with its start time.
 */
using System;

namespace Assets.Scripts.Cutscene
{
    [Serializable]
    public struct SoundData
    {
        public string soundClipPath;
        public float startTime;
    }
}
