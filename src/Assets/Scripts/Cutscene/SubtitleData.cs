/*
 * Serializable subtitle entry holding a text key, start and end times, and animation and pause
 * flags.
 */
using System;

namespace Assets.Scripts.Cutscene
{
    [Serializable]
    public struct SubtitleData
    {
        public string textKey;
        public bool animateText;
        public float startTime;
        public float endTime;
        public bool needPause;
    }
}
