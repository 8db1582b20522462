/*
 * Cutscene part that plays at event start unless the event has already ended. On completion it
 * opens the event popup without showing the bank. Its Viewed flag is saved and loaded through
 * viewedStartCutscene.
 */
using Assets.Scripts.Cutscene;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Match3Engine;
using Match3Level;
using RanchoBlastAnalytics;

public class StartCutscenePart : CutscenePart
{

    public override void StartEvent()
    {
        base.StartEvent();
        if (!EventItem.IsEventEnd())
        {
            PlayCutScene();
        }
    }

    public override void OnComplete()
    {
        m_ShowBankAtFinish = false;
        EventItem.ShowPopup();       

        base.OnComplete();
    }
    
    public override void Load(EventData.SEvent sEvent)
    {
        base.Load(sEvent);
        Viewed = sEvent.viewedStartCutscene;
    }
    public override void Save(EventData.SEvent sEvent)
    {
        base.Save(sEvent);
        sEvent.viewedStartCutscene = Viewed;
    }
}
