/*
 * Serializable node that describes one action in a stage and is the shared base for the node types
 * listed in its XmlInclude attributes. Those attributes let XmlSerializer read and write any
 * listed subtype wherever an ActionNode is declared. Each node tracks its progress in
 * CurrentState: Start sets Running, or RunningDetached when DoNotWaitForFinish is set, and Finish
 * or ForceFinish set Completed. GetAction returns null here, and a subtype can override it to
 * build a runtime action.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;
using System.ComponentModel;
using Assets.Scripts.Cutscene;

namespace Assets.Scripts.Cutscene {
    [Serializable]
    [XmlInclude (typeof(BuildingBuildNode))]
    [XmlInclude (typeof(BuildingProgressNode))]
    [XmlInclude (typeof(BuildingCustomizeNode))]
    [XmlInclude (typeof(GoToRandomNamedPointNode))]
    [XmlInclude (typeof(GoToNamedPointNode))]
    [XmlInclude (typeof(HideBlackoutScreenNode))]
    [XmlInclude (typeof(IdleAnimationsNode))]
    [XmlInclude (typeof(DailyRewardNode))]
    [XmlInclude (typeof(ChapterRewardNode))]
    [XmlInclude (typeof(AddQuestNotificationNode))]
    [XmlInclude (typeof(UnlockJournalFriendNode))]
    [XmlInclude (typeof(SetUserStringNode))]
    [XmlInclude (typeof(SetDirectionNode))]
    [XmlInclude (typeof(BoolAnimationNode))]
    [XmlInclude (typeof(OpenJournalNode))]
    [XmlInclude (typeof(UnlockAchievementNode))]
    [XmlInclude (typeof(UnlockAnimalAreaJournalNode))]
    [XmlInclude (typeof(ShowFueNode))]
    [XmlInclude (typeof(HideFueNode))]
    [XmlInclude (typeof(ConditionNode))]
    [XmlInclude (typeof(BuildingCompliteNode))]
    [XmlInclude (typeof(AnimatorBoolNode))]
    [XmlInclude (typeof(BuildingCurrentSkinNode))]
    [XmlInclude (typeof(GoToRandomPointNode))]
    [XmlInclude (typeof(ChangeDialogueSpriteNode))]
    [XmlInclude (typeof(CameraZoomNode))]
    [XmlInclude (typeof(ActionNode))]
    [XmlInclude (typeof(AnimationNode))]
    [XmlInclude (typeof(AnimWithDirectionNode))]
    [XmlInclude (typeof(AddCharacterNode))]
    [XmlInclude (typeof(IdleEnableNode))]
    [XmlInclude (typeof(IdleAnimationsNode))]
    [XmlInclude (typeof(RemoveCharacterNode))]
    [XmlInclude (typeof(AddQuestNode))]
    [XmlInclude (typeof(AddQuestNotificationNode))]
    [XmlInclude (typeof(ShowCutSceneNode))]
    [XmlInclude (typeof(HideCutSceneNode))]
    [XmlInclude (typeof(GoToNode))]
    [XmlInclude (typeof(GoToPointNode))]
    [XmlInclude (typeof(AddMailNode))]
    [XmlInclude (typeof(BlackoutScreenNode))]
    [XmlInclude (typeof(GoToAndDeleteNode))]
    [XmlInclude (typeof(CameraNode))]
    [XmlInclude (typeof(ShowBubbleTextNode))]
    [XmlInclude (typeof(ShowBubbleIconsNode))]
    [XmlInclude (typeof(ShowTextNode))]
    [XmlInclude (typeof(HideTextNode))]
    [XmlInclude (typeof(BuildingFinishNode))]
    [XmlInclude (typeof(PauseNode))]
    [XmlInclude (typeof(DialogueAnimationNode))]

    public class ActionNode : Node {
        // A node's lifecycle; a new node starts as Waiting because that is the first member and so
        // the field's default value.
        public enum State {
            Waiting,
            Running,
            RunningDetached,
            Completed
        }

        [NonSerialized]
        public ActionNode.State CurrentState;

        // With DefaultValue(false), XmlSerializer leaves this element out when the flag is false,
        // and an absent element leaves it false.
        [XmlElement ("donotwaitforfinish")]
        [DefaultValue (false)]
        public bool DoNotWaitForFinish;

        public ActionStage ParentStage;

        // Written as the "type" attribute; this base returns "BaseType", and a subtype can report
        // its own name by overriding the getter.
        [XmlAttribute ("type")]
        public virtual string Type {
            get {
                return "BaseType";
            }
            protected set { }
        }

        public virtual void Start () {
            this.CurrentState = ActionNode.State.Running;
            if (this.DoNotWaitForFinish) {
                this.CurrentState = ActionNode.State.RunningDetached;
            }
        }

        public virtual void Finish () {
            this.CurrentState = ActionNode.State.Completed;
        }

        public virtual void ForceFinish () {
            this.CurrentState = ActionNode.State.Completed;
            // Forced finishes are logged only when the general settings have DebugMode on.
            if (ResourceManager.GetGeneralSettings ().DebugMode) {
                Debug.LogFormat ("Action {0} finished forcefully", this.GetType ().ToString ());
            }
        }

        public virtual ActionBase GetAction (ActionStage parentStage) {
            return null;
        }
    }
}
