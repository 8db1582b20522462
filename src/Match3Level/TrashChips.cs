using System;
using System.Xml.Serialization;

namespace Match3Level
{
    /// <summary>
    /// Nuts dropped into the field: the chance in percent that a new chip is a nut and the most
    /// nuts on the field at once.
    /// </summary>
    [Serializable]
    public class TrashChips
    {
        [XmlAttribute("chance")]
        public int chance;
        [XmlAttribute("max")]
        public int max;
    }
}
