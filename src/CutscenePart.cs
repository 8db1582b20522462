/*
 * Plays one cutscene for an event, once, and only after the event has started and is fully
 * available. Before playing, it closes the FUE window and the bank popup, remembering whether the
 * bank was open. It then loads the cutscene into the ActionManager, starts the manager and
 * subscribes OnComplete to the queue-finished event. OnComplete unsubscribes, marks the cutscene
 * viewed and reopens the bank popup if it had been open. The viewed flag is not serialized, so
 * subclasses persist it through Save and Load.
 */
using Assets.Scripts.Cutscene;
using Assets.Scripts.Quests;
using UnityEngine;
using UnityEngine.Events;

public abstract class CutscenePart : EventPart
{
    [System.NonSerialized] private bool m_Viewed;
    public QuestObject cutScene;
    [System.NonSerialized] protected bool m_ShowBankAtFinish;

    public bool Viewed {
        get { return m_Viewed; }
        set { m_Viewed = value; }
    }

    public override void OnInit()
    {
    }

    public virtual void PlayCutScene()
    {
        if (!EventItem.IsStarted()) {
            return;
        }
        
        if (!EventItem.IsfullAvailable()) {
            return;
        }
        
        if (Viewed) {
            return;
        }

        if (cutScene == null) {
            Debug.LogWarning("Cutscene is null");
            return;
        }

        var gameFueWindow = UIMainController.Instance.GetWindow<UIGameFUEWindow>("GameFUE");
        if (gameFueWindow != null) {
            gameFueWindow.CloseWindow();
        }
        
        var bankPopup = UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup");
        // Any state other than Closed counts as open, so the bank popup is closed now and queued
        // again when the cutscene finishes.
        m_ShowBankAtFinish = !(bankPopup.CurrentWindowState == UIBaseWindow.WindowState.Closed);
        if (m_ShowBankAtFinish) {
            bankPopup.CloseWindow();
        }

        ActionManager.Instance.ReadFromScriptableObject(cutScene, new Quest(), false);
        ActionManager.Instance.DoStart();
        ActionManager.OnQueueFinished += OnComplete;
    }

    public virtual void OnComplete()
    {
        // Unsubscribing first means later action queues finishing do not call this method again.
        ActionManager.OnQueueFinished -= OnComplete;
        Viewed = true;
        
        if (m_ShowBankAtFinish) {
            UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup").OpenWindowInQueue();
        }
    }
}
