using System;
using System.Xml.Serialization;

namespace Match3Level
{
    /// <summary>
    /// Timer bombs dropped into the field: birth chance in percent, most on the field, most in the
    /// level, and the range of moves a new bomb counts down from.
    /// </summary>
    [Serializable]
    public class TimerBombs
    {
        [XmlAttribute("chance")]
        public int chance;
        [XmlAttribute("maxOnField")]
        public int maxOnField;
        [XmlAttribute("totalSpawnMax")]
        public int totalSpawnMax;
        [XmlAttribute("timerLifeMin")]
        public int timerLifeMin;
        [XmlAttribute("timerLifeMax")]
        public int timerLifeMax;
    }
}
