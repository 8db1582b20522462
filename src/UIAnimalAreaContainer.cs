/*
 * Pooled list of journal animal areas keyed by Id. UpdateContainer adds any area not yet shown,
 * refreshes each entry and reopens the last chosen area. OnChoiseArea swaps this list for the
 * quest journal of a known area, and the exit methods clear that choice.
 */
using UnityEngine;

public class UIAnimalAreaContainer : UIContainerWithPool<UIAnimalAreaObject, JournalAnimalArea> {
    public UIQuestAnimalJournal animalJournal;
    public string currentKey;

    protected override string GetKey(JournalAnimalArea origin) {
        return origin.Id;
    }

    private void Start() { }

    public void UpdateContainer() {
        var items = MonoSingleton<GameController>.Instance.Journal.GetAllJournalAnimalAreas();

        // Entries are only ever added here, never removed.
        foreach(var item in items) {
            if(!Contains(item)) {
                Add(item);
            }

            GetByOrigin(item).UpdateImage();
            GetByOrigin(item).parentContainer = this;
        }

        // A remembered key reopens that area's journal, which also hides this container.
        if(!string.IsNullOrEmpty(currentKey)) {
            OnChoiseArea(currentKey);
        }
    }

    public void OnExitFromAnimalQuestJournal() {
        MonoSingleton<GameController>.Instance.AnimalAreaController.activeData = null;

        currentKey = string.Empty;

        animalJournal.SetActive(false);
        gameObject.SetActive(false);
    }

    public void OnReturnFromQuestJournal() {
        // Clears the active area and hides both views first, then shows this list again.
        OnExitFromAnimalQuestJournal();

        animalJournal.gameObject.SetActive(false);
        gameObject.SetActive(true);
    }

    public void OnChoiseArea(string key) {
        AnimalAreaData data;
        // An unknown key returns before any state or visibility changes.
        if(!MonoSingleton<GameController>.Instance.AnimalAreaController.TryGetData(key, out data)) {
            return;
        }

        MonoSingleton<GameController>.Instance.AnimalAreaController.activeData = data;

        animalJournal.gameObject.SetActive(true);
        gameObject.SetActive(false);

        animalJournal.AnimalArea = data;
        animalJournal.SetActive(true);
        animalJournal.UpdateQuests();

        currentKey = key;
    }
}
