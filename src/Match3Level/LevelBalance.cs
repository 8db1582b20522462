/*
 * XML-mapped balance settings for one match-3 level: its file, its limits, its rewards and its
 * version data.
 */
namespace Match3Level
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Xml.Serialization;
    public class LevelBalance
    {
        [XmlAttribute("TO_LIGHTNING_ENOUGH")]
        public int toLightningEnough;
        [XmlAttribute("file")]
        public string file;
        [XmlAttribute("levelReward")]
        public int levelReward;
        [XmlAttribute("movesLimit")]
        public int movesLimit;
        [XmlAttribute("timeLimit")]
        public int timeLimit;
        [XmlArray("levelRewards"), XmlArrayItem("reward")]
        public List<LevelReward> levelRewards;
        /// <summary>
        /// With DefaultValue(0), XmlSerializer omits these attributes when they equal 0, and a
        /// field whose attribute is absent on read stays 0.
        /// </summary>
        [DefaultValue(0), XmlAttribute("levelVersion")]
        public int levelVersion;
        [DefaultValue(0), XmlAttribute("dm")]
        public int dm;
        [DefaultValue(0), XmlAttribute("levelDate")]
        public int levelDate;
    }
}
