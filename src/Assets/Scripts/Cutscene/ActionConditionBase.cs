using System.Xml;

namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Base of the runtime conditions of a stage: Update works out the state, GetState reads it.
    /// </summary>
    public class ActionConditionBase
    {
        public ActionStage ParentStage;

        protected bool _state;

        public virtual void Update()
        {
        }

        public virtual bool GetState()
        {
            return _state;
        }

        /// <summary>
        /// Subclasses read their own elements from the condition's subtree after calling the base.
        /// </summary>
        public virtual bool ReadXml(XmlReader subtree, ActionStage parent)
        {
            ParentStage = parent;
            return true;
        }
    }
}
