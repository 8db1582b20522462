using System;

namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Base of the serialized conditions. By default Update evaluates the runtime condition that
    /// GetCondition builds; nodes with no such condition override Update or GetState.
    /// </summary>
    [Serializable]
    public class ConditionNode : ActionNode
    {
        [NonSerialized]
        protected bool _state;

        public virtual void Update()
        {
            ActionConditionBase condition = GetCondition();
            if (condition == null)
                return;
            condition.Update();
            _state = condition.GetState();
        }

        public virtual bool GetState()
        {
            return _state;
        }

        public virtual ActionConditionBase GetCondition()
        {
            return null;
        }
    }
}
