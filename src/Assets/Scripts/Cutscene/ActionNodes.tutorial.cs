/*
 * Cutscene node that sends a tutorial step to analytics: it finishes the moment it starts, and its
 * runtime action carries only the step id, which stays empty when the data leaves it unset.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
  [Serializable, NodeGroup("Analytics")]
  public class TrackTutorSequence : ActionNode
  {
    public string TutorialStepID = string.Empty;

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

    public TrackTutorSequence() : base()
    {
    }

    public override void Start()
    {
      base.Start();
      this.Finish();
    }

    public override void Finish()
    {
      base.Finish();
    }

    public override void ForceFinish()
    {
      base.ForceFinish();
    }

    public override ActionBase GetAction(ActionStage parentStage)
    {
      return new ActionTutorSequence() { TutorialStepID = this.TutorialStepID };
    }
  }
}
