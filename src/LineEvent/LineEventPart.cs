using System.Linq;
using Products;
using UnityEngine;

namespace LineEvent
{
    /// <summary>
    /// The reward track of a line event: each child pack of Reward is given when the line reaches
    /// its level, and the highest level ends the line.
    /// </summary>
    [Assets.Scripts.Cutscene.NodeGroup("Line")]
    public class LineEventPart : EventPart
    {
        [SerializeField]
        protected bool isActive = true;
        [SerializeField]
        protected NestedProductsPackWithLevel reward;

        public bool IsActive
        {
            get { return isActive && IsAvailable; }
        }

        public NestedProductsPackWithLevel Reward
        {
            get { return reward; }
        }

        public int MaxLevel
        {
            get { return reward != null && reward.ChildPacks.Count > 0 ? reward.ChildPacks.Max(x => x.Level) : 0; }
        }

        public override void OnInit()
        {
        }

        /// <summary>
        /// True when the line's current level is the level of a reward pack; stageIndex is that
        /// pack's index in Reward.ChildPacks, or -1.
        /// </summary>
        public bool IsOnKeyLevel(out int stageIndex)
        {
            stageIndex = -1;
            LineEventItem item = EventItem as LineEventItem;
            if (item == null || reward == null)
                return false;
            stageIndex = reward.ChildPacks.FindIndex(x => x.Level == item.CurrentLevel);
            return stageIndex != -1;
        }
    }
}
