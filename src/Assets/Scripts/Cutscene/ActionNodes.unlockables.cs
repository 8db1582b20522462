/*
 * Cutscene action nodes for journal, photo and achievement unlocks. Each reads its ids from XML
 * elements, reports a fixed type string and builds a runtime action that copies its fields along
 * with the inherited DoNotWaitForFinish flag; the nodes themselves perform no unlocking.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;
using Assets.Scripts.Cutscene;

namespace Assets.Scripts.Cutscene
{
  [Serializable]
  public class UnlockJournalFriendNode : ActionNode
  {
    [XmlElement("friendid")]
    public string friendId;

    /// <summary>
    /// The empty setter discards deserialized values, so the type string stays fixed.
    /// </summary>
    [XmlAttribute("type")]
    public override string Type
    {
      get
      {
        return "unlockjournalfriend";
      }

      protected set
      {
      }
    }

    public override ActionBase GetAction(ActionStage parentStage)
    {
      return new ActionUnlockJournalFriend()
      {
        DoNotWaitForFinish = this.DoNotWaitForFinish,
        friendId = this.friendId
      };
    }
  }

  [Serializable]
  public class UnlockAnimalAreaJournalNode : ActionNode
  {
    [XmlElement("areaid")]
    public string areaId;
    /// <summary>
    /// Neither this field nor the next has an XML attribute, so each is read from an element named
    /// after the field.
    /// </summary>
    public int rewardValue;
    public SoftCurrencyType currencyType;

    [XmlAttribute("type")]
    public override string Type
    {
      get
      {
        return "unlockanimalareajournal";
      }

      protected set
      {
      }
    }

    public override ActionBase GetAction(ActionStage parentStage)
    {
      return new ActionUnlockAnimalAreaJournal()
      {
        DoNotWaitForFinish = this.DoNotWaitForFinish,
        areaId = this.areaId,
        rewardValue = this.rewardValue,
        currencyType = this.currencyType
      };
    }
  }

  [Serializable]
  public class UnlockStoryPhotoNode : ActionNode
  {
    [XmlElement("photoid")]
    public string photoId;

    [XmlAttribute("type")]
    public override string Type
    {
      get
      {
        return "unlockstoryphoto";
      }

      protected set
      {
      }
    }

    public override ActionBase GetAction(ActionStage parentStage)
    {
      return new ActionUnlockStoryPhoto()
      {
        DoNotWaitForFinish = this.DoNotWaitForFinish,
        photoId = this.photoId
      };
    }
  }

  [Serializable]
  public class UnlockAchievementNode : ActionNode
  {
    /// <summary>
    /// The element name is spelled achivementid, and the data must use that exact spelling for this
    /// field to be filled.
    /// </summary>
    [XmlElement("achivementid")]
    public AchievementId achievementId;

    [XmlAttribute("type")]
    public override string Type
    {
      get
      {
        return "unlockachievement";
      }

      protected set
      {
      }
    }

    public override ActionBase GetAction(ActionStage parentStage)
    {
      return new ActionUnlockAchievement()
      {
        DoNotWaitForFinish = this.DoNotWaitForFinish,
        achievementId = this.achievementId
      };
    }
  }
}
