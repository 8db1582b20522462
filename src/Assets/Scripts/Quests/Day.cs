/*
 * A chapter's quest pack that scans for every quest element and adds each one Quest.ReadXml parses
 * into a non-null quest.
 */
using System.Xml;

namespace Assets.Scripts.Quests
{
    public class Day : BaseQuestPack
    {
        /// <summary>
        /// This int hides the inherited string Id; code holding the pack as BaseQuestPack reads the
        /// base field, which ReadXml here does not set.
        /// </summary>
        public int Id;

        public Chapter ParentChapter;

        public override void ReadXml(XmlReader reader)
        {
            reader.MoveToContent();
            ReadQuests(reader);
        }

        public override string GetTextId()
        {
            return Id.ToString();
        }

        public override void ReadQuests(XmlReader reader)
        {
            while (reader.ReadToFollowing("quest"))
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    var q = Quest.ReadXml(reader.ReadSubtree(), this);

                    if (q != null)
                    {
                        AddQuest(q);
                    }
                }
            }
        }
    }
}
