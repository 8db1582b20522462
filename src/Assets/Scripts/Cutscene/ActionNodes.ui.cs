/*
 * Cutscene node that builds an action waiting for the named window to reach the given state, and
 * copies its DoNotWaitForFinish flag through to that action.
 */
using System;

namespace Assets.Scripts.Cutscene
{
  [Serializable, NodeGroup("Other")]
  public class WaitForWindowStateNode : ActionNode
  {
    public string WindowId;
    public UIBaseWindow.WindowState State;
    
    public override ActionBase GetAction(ActionStage parentStage)
    {
      return new ActionWaitForWindowState()
      {
        DoNotWaitForFinish = this.DoNotWaitForFinish,
        WindowId = this.WindowId,
        State = this.State
      };
    }
  }
}
