/*
 * Defines XML-serialized cutscene nodes: a stage node that turns its list of action nodes into
 * runtime actions, and condition nodes that either work out their own state through GetState or
 * Update, or hand back a runtime condition object from GetCondition. The quest, event and purchase
 * checks query global singletons each time they run, so their results reflect game state at that
 * moment rather than at load time.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Assets.Scripts.Core;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
  [XmlRoot("stage")]
  public class ActionStageNode : Node, IActionsContainer
  {
    public bool enable = true;
    
    [XmlAttribute("name")]
    public string stageName = "stage";
    
    /// <summary>
    /// An XmlElement attribute on a list writes its items directly inside the stage element, with
    /// no wrapper element around them.
    /// </summary>
    [XmlElement("")]
    public List<ActionNode> action = new List<ActionNode>();

    /// <summary>
    /// Converts each action node in list order and appends the result to the stage queue; nodes
    /// whose GetAction returns null are skipped, so the queue can end up shorter than the list.
    /// </summary>
    public void SetActions(ActionStage stage)
    {
      for (int index = 0; index < this.action.Count; ++index)
      {
        ActionBase action = this.action[index].GetAction(stage);
        if (action != null)
        {
          stage.ActionQueue.Add(action);
          action.ParentStage = stage;
        }
      }
    }
  }

  [Serializable]
  [NodeGroup("Character")]
  public class AnimatorBoolNode : ConditionNode
  {
    [XmlElement("character")]
    public string CharacterName;

    [XmlElement("animation")]
    public string Animation;

    [XmlElement("value")]
    public bool Value;

    /// <summary>
    /// The setter discards whatever it is given, so the type attribute always reads as the fixed
    /// string in the getter, even after deserialization.
    /// </summary>
    [XmlAttribute("type")]
    public override string Type
    {
      get
      {
        return "animatorbool";
      }

      protected set
      {
      }
    }

    public override ActionConditionBase GetCondition()
    {
      return new ActionConditionAnimatorBool()
      {
        CharacterName = this.CharacterName,
        Animation = this.Animation,
        Value = this.Value
      };
    }
  }

  [Serializable]
  [NodeGroup("Other")]
  public class AvailableEventNode : ConditionNode
  {
    public string id;

    public AvailableEventNode() : base()
    {
    }

    /// <summary>
    /// Returns false when there is no event controller; otherwise it is true only if the id is
    /// found and that event reports itself available and initialised.
    /// </summary>
    public override bool GetState()
    {
      if (GameController.Instance.EventController == null)
        return false;
      EventItem eventItem;
      return GameController.Instance.EventController.TryGetByKey(this.id, out eventItem) && eventItem.IsAvailableAndInited();
    }
  }

  [Serializable]
  [NodeGroup("Quest")]
  public class AvailableQuestConditionNode : ConditionNode
  {
    public string QuestName;
    public bool isAvailable;

    public AvailableQuestConditionNode() : base()
    {
    }

    public override void Update()
    {
      Quests.Quest questByName = MonoSingleton<Quests.QuestSystem>.Instance.GetQuestByName(this.QuestName);
      // A missing quest counts as not available, so the state becomes the inverse of isAvailable:
      // with isAvailable false, the node is true.
      if (questByName == null)
      {
        this._state = !this.isAvailable;
        return;
      }
      bool flag = questByName.Status == Quests.Quest.State.Available;
      // The chain amounts to state = (isAvailable == flag); for example, isAvailable true with a
      // quest in Available gives true, and isAvailable false with the same quest gives false.
      if (this.isAvailable && flag)
        this._state = true;
      else if (this.isAvailable && !flag)
        this._state = false;
      else if (!this.isAvailable && flag)
        this._state = false;
      else if (!this.isAvailable && !flag)
        this._state = true;
    }

    public override ActionConditionBase GetCondition()
    {
      // This node yields no runtime condition object; its result comes only from Update setting
      // the state.
      return null;
    }
  }

  [Serializable]
  [NodeGroup("Building")]
  public class BuildingCompliteNode : ConditionNode
  {
    [XmlElement("buildingname")]
    public string buildingName;
    /// <summary>
    /// Defaults to true when the data leaves it out.
    /// </summary>
    public bool isBuilded = true;

    [XmlAttribute("type")]
    public override string Type
    {
      get
      {
        return "buildingcreated";
      }

      protected set
      {
      }
    }

    public override ActionConditionBase GetCondition()
    {
      return new ActionConditionBuildingComplite()
      {
        BuildingName = this.buildingName,
        IsBuilded = this.isBuilded
      };
    }
  }

  [Serializable]
  [NodeGroup("Building")]
  public class BuildingCurrentSkinNode : ConditionNode
  {
    [XmlElement("buildingname")]
    public string buildingName;
    [XmlElement("buildingcurrentskin")]
    public string buildingCurrentSkin;

    [XmlAttribute("type")]
    public override string Type
    {
      get
      {
        return "buildingcurrentskin";
      }

      protected set
      {
      }
    }

    public override ActionConditionBase GetCondition()
    {
      return new ActionConditionBuildingCurrentSkin()
      {
        BuildingName = this.buildingName,
        BuildingCurrentSkin = this.buildingCurrentSkin
      };
    }
  }

  [Serializable]
  [NodeGroup("Quest")]
  public class CompleteQuestConditionNode : ConditionNode
  {
    public string QuestName;
    public bool isComplete;

    public CompleteQuestConditionNode() : base()
    {
    }

    public override void Update()
    {
      Quests.Quest questByName = MonoSingleton<Quests.QuestSystem>.Instance.GetQuestByName(this.QuestName);
      if (questByName == null)
      {
        this._state = false;
        return;
      }
      bool flag = questByName.Status == Quests.Quest.State.Complete;
      // Same as state = (isComplete == flag).
      if (this.isComplete && flag)
        this._state = true;
      else if (this.isComplete && !flag)
        this._state = false;
      else if (!this.isComplete && flag)
        this._state = false;
      else if (!this.isComplete && !flag)
        this._state = true;
    }

    public override ActionConditionBase GetCondition()
    {
      return new ActionConditionCompleteQuest()
      {
        QuestName = this.QuestName,
        isComplete = this.isComplete
      };
    }
  }

  [Serializable]
  [NodeGroup("Other")]
  public class CompositeConditionNode : ConditionNode
  {
    public List<ActionIdleNode> stages = new List<ActionIdleNode>();

    public override ActionConditionBase GetCondition()
    {
      return new ActionCompositeCondition() { stages = this.stages };
    }
  }

  [Serializable]
  [NodeGroup("PaySegments")]
  public class DepositorConditionNode : ConditionNode
  {
    public bool isForDepositor;

    public DepositorConditionNode() : base()
    {
    }

    protected IAPHistory IAPHistory
    {
      get
      {
        return MonoSingleton<StorageController>.Instance.IAPHistory;
      }
    }

    public override bool GetState()
    {
      // True when the player's depositor status matches the flag: with isForDepositor false, a
      // player for whom IsDepositor returns false passes.
      return this.IAPHistory.IsDepositor() == this.isForDepositor;
    }
  }
}
