/*
 * Moves the animal area tutorial through stages 1 to 3 as its handlers open the journal, the
 * animal area tab and the configured area. It finishes by pressing the first quest's complete
 * button. PreventWindowEscape is set true at each stage and false at the end.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFUEObjectAnimalAreas : UIFUEObject {
    public string area;

    public void OnJournalButtonClick() {
        SwitchStage(1);
        
        // The journal window is fetched only here, so this handler must run before the others use
        // _journalWindow.
        _journalWindow = UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal");
        _journalWindow.PreventWindowEscape(true);

        UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").OpenJournal();
    }

    public void OnAnimalAreaTabClick() {
        SwitchStage(2);

        _journalWindow.PreventWindowEscape(true);
        _journalWindow.OpenAnimalAreaTab(true);
    }

    public void OnChoiseAreaClick() {
        SwitchStage(3);

        _journalWindow.PreventWindowEscape(true);
        _journalWindow.animalAreaContainer.OnChoiseArea(area);
    }

    public void OnStartQuestButtonClick() {
        // When the FUE window is hidden, the click does nothing.
        if(!_fueWindow.IsWindowVisible()) {
            return;
        }
        
        _fueWindow.CloseWindow();

        _journalWindow.PreventWindowEscape(false);

        var element = _journalWindow.animalAreaContainer.animalJournal.questsContainer.GetFirstQuestElement();
        element.OnButtonCompleteClick();
    }

    private UIQuestJournalWindow _journalWindow;
}
