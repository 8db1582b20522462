/*
 * Cutscene action node that reports a quest completion to analytics: it finishes as soon as it
 * starts, and the action it builds carries only the quest id.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
  [Serializable, NodeGroup("Analytics")]
  public class TrackQuestCompletedNode : ActionNode
  {
    public string questId;

    [XmlAttribute("type")]
    public override string Type
    {
      get
      {
        return "analytics";
      }

      protected set
      {
      }
    }

    public TrackQuestCompletedNode() : base()
    {
    }

    public override void Start()
    {
      base.Start();
      this.Finish();
    }

    public override ActionBase GetAction(ActionStage parentStage)
    {
      return new ActionTrackQuestCompleted() { questId = this.questId };
    }
  }
}
