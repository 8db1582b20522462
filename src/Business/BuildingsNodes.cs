/*
 * Node definitions that describe businesses as data and turn them into runtime BusinessItem
 * objects. Each concrete node's GetBuilding creates the matching business class and passes its
 * fields to that class's Init. Timed nodes carry a per-level time array, and daily nodes carry a
 * maximum count. The business attribute holds group names for these nodes.
 */
using UnityEngine;
using Assets.Scripts.Cutscene;

namespace Business
{


        /// <summary>
        /// Attribute holding a business group name, in the same way as NodeGroupAttribute.
        /// </summary>
        public class BusinessNodeGroupAttribute : System.Attribute
        {
            public string groupName;

            public BusinessNodeGroupAttribute(string name)
            {
                groupName = name;
            }

            public class GroupConstants
            {
                public const string TIMED_CURRECY = "TimedCurrecny";
                public const string TIMED_ACTION = "TimedAction";
                public const string DAILY_CURRENCY = "DailyCurrency";
                public const string DAILY_ACTION = "DailyAction";
            }
        }

        /// <summary>
        /// Fields shared by every business node. level is not passed to any Init here, so created
        /// items start at level 0.
        /// </summary>
        public abstract class BusinessNode : Node
        {
            public string businessName;
            public int maxLvl;
            public int level;
            public int price;
            public BusinessItem.BuildType buildType;
            public BusinessItem.Type type;
            public BusinessItem.State state;
            public SoftCurrencyType currencyType = SoftCurrencyType.Coins;

            public abstract BusinessItem GetBuilding();
        }

        public abstract class TimedBusinessNode : BusinessNode
        {
            /// <summary>
            /// Timer length per level; TimedBusinessItem.Ready indexes it with the item's level.
            /// </summary>
            public int[] time;
        }
 
        /// <summary>
        /// Group name matches NodeGroupAttribute.BusinessGroupConstants.TIMED.
        /// </summary>
        [NodeGroup("Timed")]
        public class TimedActionBusinessNode : TimedBusinessNode
        {
            public override BusinessItem GetBuilding()
            {
                TimedActionBusiness business = new TimedActionBusiness();
                // The item receives this node's own time array, not a copy.
                business.Init(businessName, time, maxLvl, price, buildType, state,currencyType, type);
                return business;
            }
        }

        /// <summary>
        /// Same data as the timed node, but it builds the ad-gated business, whose Init overwrites
        /// time[0].
        /// </summary>
        public class AdsTimedActionBusinessNode : TimedActionBusinessNode
        {
            public override BusinessItem GetBuilding()
            {
                AdsTimedActionBusiness business = new AdsTimedActionBusiness();
                business.Init(businessName, time, maxLvl, price, buildType, state, currencyType, type);
                return business;
            }
        }

        public abstract class DailyBusinessNode : BusinessNode
        {
            /// <summary>
            /// Passed to DailyActionBusiness.Init in place of a time array.
            /// </summary>
            public int maxCount;
        }

        /// <summary>
        /// Group name matches NodeGroupAttribute.BusinessGroupConstants.DAILY.
        /// </summary>
        [NodeGroup("Daily")]
        public class DailyActionBusinessNode : DailyBusinessNode
        {
            public override BusinessItem GetBuilding()
            {
                DailyActionBusiness business = new DailyActionBusiness();
                business.Init(businessName, maxLvl, price, maxCount, buildType, state, currencyType, type);
                return business;
            }
        }
}
