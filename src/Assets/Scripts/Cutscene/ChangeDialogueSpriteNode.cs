/*
 * Describes a change of sprite on a named dialogue object: the sprite name, its
 * DialogueGameObjectSpriteType, and a flag for the exclamation point. GetAction copies the four
 * values and the wait flag into a new ActionChangeDialogueSprite.
 */
using System;
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Serialized form of ActionChangeDialogueSprite: carries its data into the action.
    /// </summary>
    [Serializable]
    [NodeGroup(NodeGroupAttribute.GroupConstants.CUT_SCENE)]
    public class ChangeDialogueSpriteNode : ActionNode
    {
        [XmlElement("dialogueobjectname")]
        public string dialogueObjectName;

        [XmlElement("spritename")]
        public string spriteName;

        /// <summary>
        /// XmlSerializer reads and writes enum fields by member name, so renaming a
        /// DialogueGameObjectSpriteType member makes stored files with the old name fail to load.
        /// </summary>
        [XmlElement("spritetype")]
        public DialogueGameObjectSpriteType spriteType;

        [XmlElement("showexplpoint")]
        public bool showExplPoint;

        /// <summary>
        /// Fixed tag; anything assigned through the setter is dropped.
        /// </summary>
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "changedialoguesprite"; }
            protected set { }
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            return new ActionChangeDialogueSprite()
            {
                dialogueObjectName = dialogueObjectName,
                spriteName = spriteName,
                spriteType = spriteType,
                showExplPoint = showExplPoint,
                DoNotWaitForFinish = DoNotWaitForFinish
            };
        }
    }
}
