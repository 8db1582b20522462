/*
 * XML-mapped treasure record with grid position and type as attributes and repeated areal child
 * elements.
 */
using System.Xml.Serialization;

namespace Match3Level
{
    [System.Serializable]
    public class Treasure
    {
        [XmlAttribute("x")]
        public int x;

        [XmlAttribute("y")]
        public int y;

        [XmlAttribute("type")]
        public int type;

        [XmlElement("areal")]
        public Areal[] areals;
    }
}
