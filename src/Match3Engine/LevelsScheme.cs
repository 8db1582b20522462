using System.Xml.Serialization;
using Match3Level;

namespace Match3Engine
{
    /// <summary>
    /// The A/B test scheme (ABTestScheme.xml): for a group of levels and a test group, the level
    /// keys whose file is picked among variants.
    /// </summary>
    [XmlRoot("LevelsScheme")]
    public class LevelsScheme
    {
        public class Level
        {
            [XmlAttribute("key")] public string key;
            [XmlElement("variant")] public ABLevelVariant[] variants;
        }

        public class ABGroup
        {
            [XmlAttribute("groupId")] public string groupId;
            [XmlElement("level")] public Level[] levels;
        }

        public class Group
        {
            [XmlAttribute("type")] public Match2Type type;
            [XmlAttribute("key")] public string key;
            [XmlElement("abGroup")] public ABGroup[] abGroups;
        }

        [XmlElement("group")] public Group[] groups;
    }
}
