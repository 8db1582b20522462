using System;
using System.Xml.Serialization;

namespace Match3Level
{
    /// <summary>
    /// A 2x2 beehive placed on the field: its lower-left cell.
    /// </summary>
    [Serializable]
    public class Beehive
    {
        [XmlAttribute("x")]
        public int x;
        [XmlAttribute("y")]
        public int y;
    }
}
