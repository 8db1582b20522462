using System;
using System.Xml.Serialization;

namespace Match3Level
{
    /// <summary>
    /// A big 2x2 toy placed on the field: its lower-left cell and its kind.
    /// </summary>
    [Serializable]
    public class BigToy
    {
        [XmlAttribute("x")]
        public int x;
        [XmlAttribute("y")]
        public int y;
        [XmlAttribute("type")]
        public int type;
    }
}
