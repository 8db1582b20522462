/*
 * Journal-style window showing one animal area's quests and progress. The clicked AnimalArea must
 * be assigned before OpenWindow, which refreshes the quests from the quest system by that area's
 * key. The play button marks the area's data active, starts an area match through the game UI
 * window, then closes. Closing shows the game HUD when that window exists.
 */
using Assets.Scripts.Quests;
using Match3Engine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIAnimalAreaWindow : UIBaseJournalWindow
{    
    public UIAnimalQuestsContainer questsContainer;
    public UIProgressBar dailyQuestProgress;
    public TMP_Text DayNumberText;

    public AnimalArea AnimalArea { get; set; }

    protected override void CreateWindow()
    {        
        base.CreateWindow();
        // The quest rows take their purchases to the window's journal part, as the journal's do.
        questJournal.Init(this);
    }

    public override void OpenWindow()
    {
        base.OpenWindow();
        UpdateQuests();               
    }

    public override void CloseWindow()
    {
        base.CloseWindow();

        // HasWindow is checked before GetWindow, so the HUD is only touched when a GameUI window
        // is registered.
        if (UIMainController.Instance.HasWindow("GameUI"))
        {
            var window = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
           
            if (window != null)
            {
                window.ShowHUD();
            }
        }
    }

    void UpdateQuests()
    {
        if(AnimalArea == null)
        {
            Debug.LogError("AnimalArea == null");
            return;
        }

        AnimalAreaPack areaPack = MonoSingleton<QuestSystem>.Instance.GetAnimalAreaPack(AnimalArea.key);

        questsContainer.SetQuestPack(areaPack);

        DayNumberText.text = Language.Get(string.Format("Day.{0}", AnimalArea.key), "Quests"); 
        questsContainer.UpdateAllTexts();

        questsContainer.AddAvalailableQuests(false);
        questsContainer.RemoveCompletedQuests();

        // E.g. 3 of 5 quests done sends SetData(5, 3, 2, false); with none done the third value
        // stays 0 rather than -1.
        int completed = areaPack.GetCompletedQuestsCount();
        float fromPrev = 0;

        if(completed > 0)
        {
            fromPrev = completed - 1;
        }

        int total = areaPack.GetTotalQuestsCount();

        dailyQuestProgress.SetData(total, completed, fromPrev, false);
    }    

    public void OnPlayButton()
    {
        // Stored on the controller before the match is started from GameUI.
        MonoSingleton<GameController>.Instance.AnimalAreaController.activeData = AnimalArea.data;
        var gameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
        gameWindow.OnStartMatch3ButtonClick(Match2Type.Area);

        CloseWindow();
    }
}
