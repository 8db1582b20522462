using System.Xml.Serialization;
using Match3Level;

namespace Match3Engine
{
    /// <summary>
    /// The balance file of all levels (Match3Levels.xml): groups by mode and key, each holding the
    /// balance entry of every level file.
    /// </summary>
    [XmlRoot("LevelsBalance")]
    public class LevelsBalance
    {
        public class Group
        {
            [XmlAttribute("type")] public Match2Type type;
            [XmlAttribute("key")] public string key;
            [XmlElement("level")] public LevelBalance[] levels;
        }

        [XmlElement("group")] public Group[] groups;
    }
}
