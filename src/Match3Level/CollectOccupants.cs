/*
 * Level-file goal that holds a needed occupant count and an incremented flag, both read as XML
 * attributes.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Match3Level
{
    [Serializable]
    public class CollectOccupants
    {
        [XmlAttribute("need")]
        public int need;

        [XmlAttribute("incremented")]
        [DefaultValue(false)]
        public bool incremented;
    }
}
