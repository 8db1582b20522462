/*
 * Attribute that tags node classes with a group name string, plus two sets of string constants
 * that can be used as those names. The business set holds Timed and Daily. The general set holds
 * the other groups.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    public class NodeGroupAttribute : System.Attribute
    {
        public string groupName;

        /// <summary>
        /// Stores the given name in groupName unchanged; a null or duplicate name is accepted as
        /// given.
        /// </summary>
        public NodeGroupAttribute(string name)
        {
            groupName = name;
        }

        /// <summary>
        /// Group names for business nodes; TIMED and DAILY match the literals used on the business
        /// node classes.
        /// </summary>
        public class BusinessGroupConstants
        {
            public const string TIMED = "Timed";
            public const string DAILY = "Daily";
        }

        /// <summary>
        /// Group names for the other node kinds.
        /// </summary>
        public class GroupConstants
        {
            public const string CHARACTER = "Character";
            public const string CUT_SCENE = "CutScene";
            public const string MOVE = "Move";
            public const string BUILDING = "Building";
            public const string FUE = "Fue";
            public const string CAMERA = "Camera";
            public const string OTHER = "Other";
            public const string MATCH3 = "Match3";
            public const string QUESTS = "Quest";
            public const string TOURNAMENTS = "Tournaments";
            public const string ANALYTICS = "Analytics";
            public const string PAY_SEGMENTS = "PaySegments";
        }
    }
}
