/*
 * Reads an animal area quest pack from XML: ReadXml takes the root element's id attribute and
 * hands each quests element's subtree to ReadQuests, which parses every quest element and adds the
 * non-null results to the pack.
 */
using System.Xml;

namespace Assets.Scripts.Quests
{
    public class AnimalAreaPack : BaseQuestPack
    {        
        public override void ReadQuests(XmlReader reader)
        {            
            // ReadToFollowing jumps to each next quest element in document order, and ReadSubtree
            // limits Quest.ReadXml to that one element.
            while (reader.ReadToFollowing("quest"))
            {
                if(reader.NodeType == XmlNodeType.Element)
                {
                    var quest = Quest.ReadXml(reader.ReadSubtree(), this);
                    if (quest != null)
                    {
                        AddQuest(quest);
                    }
                }
            }
        }

        public override void ReadXml(XmlReader reader)
        {
            reader.MoveToContent();
            Id = reader.GetAttribute("id");

            // Pass node's contents
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.Name)
                    {
                        case "quests":
                            XmlReader subreader = reader.ReadSubtree();
                            ReadQuests(subreader);
                            break;
                    }
                }
            }
        }
    }
}
