/*
 * Journal for an animal area: it hands the area's quest pack to the base journal, shows the area's
 * level progress when activated, and starts an area match-3 game from the play button.
 */
using Assets.Scripts.Quests;
using TMPro;
using UnityEngine;

public class UIQuestAnimalJournal : UIQuestJournal
{
    public AnimalAreaData AnimalArea { get; set; }
    
    public GameObject animalPart;
    public TextMeshProUGUI levelText;
    protected override BaseQuestPack GetCurrentPack()
    {
        return AnimalArea.questPack;
    }

    public override void SetActive(bool active)
    {
        animalPart.SetActive(active);
        if (active && AnimalArea != null)
        {
            // Reads as current over max, e.g. level 3 of 10 shows "3/10".
            levelText.text = $"{AnimalArea.currentLevel}/{AnimalArea.maxLevel}";
        }
    }

    public void OnPlayButtonClick()
    {
        UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").OnStartMatch3ButtonClick(Match3Engine.Match2Type.Area);
        parentWindow.CloseWindow();
    }
}
