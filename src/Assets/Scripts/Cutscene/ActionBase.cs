using System.Xml;
using Assets.Scripts.Quests;

namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Base of the runtime actions of a stage. Start enters Running (RunningDetached when the stage
    /// does not wait for it); the action ends itself through Finish, or is skipped by ForceFinish.
    /// </summary>
    public class ActionBase
    {
        public ActionNode.State CurrentState;

        public bool DoNotWaitForFinish;

        public ActionStage ParentStage;

        private Quest _parentQuest;

        /// <summary>
        /// The quest given to Create or ReadXml, else the parent stage's quest.
        /// </summary>
        public Quest ParentQuest
        {
            get { return _parentQuest ?? (ParentStage != null ? ParentStage.ParentQuest : null); }
            set { _parentQuest = value; }
        }

        public bool IsFinished
        {
            get { return CurrentState == ActionNode.State.Completed; }
        }

        public void Create(Quest parent, ActionStage stage)
        {
            ParentQuest = parent;
            ParentStage = stage;
        }

        public virtual void Start()
        {
            CurrentState = DoNotWaitForFinish ? ActionNode.State.RunningDetached : ActionNode.State.Running;
        }

        public virtual void Update()
        {
        }

        public virtual void Finish()
        {
            CurrentState = ActionNode.State.Completed;
        }

        public virtual void ForceFinish()
        {
            CurrentState = ActionNode.State.Completed;
        }

        /// <summary>
        /// Subclasses read their own elements from the action's subtree after calling the base.
        /// </summary>
        public virtual bool ReadXml(XmlReader subtree, Quest parent, ActionStage stage)
        {
            Create(parent, stage);
            return true;
        }

        /// <summary>
        /// The character of that name, or the stage owner's own when the name is left out (the
        /// name is filled in); null when the scene has none.
        /// </summary>
        protected CharacterSystem.BaseCharacter FindCharacter(ref string characterName)
        {
            if (ParentStage != null && ParentStage.ActionOwner != null && string.IsNullOrEmpty(characterName))
                ParentStage.ActionOwner.TryRenameCharacterName(ref characterName);
            return GameController.Instance.GetCharacterByName(characterName);
        }

        /// <summary>
        /// A copy that has not run yet, for a duplicated stage.
        /// </summary>
        public virtual ActionBase Duplicate()
        {
            ActionBase copy = (ActionBase)MemberwiseClone();
            copy.CurrentState = ActionNode.State.Waiting;
            return copy;
        }
    }
}
