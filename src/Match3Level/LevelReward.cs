/*
 * A reward of some count of a soft currency, read from the XML attributes type and value.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

namespace Match3Level
{
    #region  LevelReward - general reward

    [Serializable]
    public class LevelReward
    {
        [XmlAttribute("type")]
        public SoftCurrencyType type;

        [XmlAttribute("value")]
        public int count;
    }

    #endregion

}//namespace Match3Level
