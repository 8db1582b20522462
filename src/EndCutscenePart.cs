/*
 * Plays the inherited cutscene when the event ends and stores its viewed flag in
 * viewedFinishCutscene of the saved event data.
 */
using UnityEngine;

public class EndCutscenePart : CutscenePart {
    public override void EndEvent()
    {
        base.EndEvent();
        PlayCutScene();
    }

    public override void Save(EventData.SEvent sEvent)
    {
        base.Save(sEvent);
        sEvent.viewedFinishCutscene = Viewed;
    }

    public override void Load(EventData.SEvent sEvent)
    {
        base.Load(sEvent);
        Viewed = sEvent.viewedFinishCutscene;
    }
}
