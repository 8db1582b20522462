using System.Linq;
using Assets.Scripts.Core;
using Assets.Scripts.Cutscene;
using Assets.Scripts.Quests;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The garden's location objects from the start: buildings and their skins, special offers, the
/// piggy bank, safes, lootboxes and chests.
/// </summary>
public class BuildingsAndOffersTests
{
    /// <summary>
    /// The signboard's quest bought in the journal: its free skin choice, its timer sped up in
    /// SpeedUpPopup, the icon's tap that finishes it; then a long press opens the skin shop, where
    /// a skin is bought for coins and stands after a restart.
    /// </summary>
    [Fact]
    public void QuestBuildingIsBuiltAndItsBoughtSkinStandsAfterARestart()
    {
        TestGame.Run(null, server =>
        {
            TestGame.Boot(server);
            StoryTests.TapThroughWelcome();
            var quest = QuestSystem.Instance.GetQuestByName("L1Q3BuildSignboard");
            quest.MakeAvailable();
            GameController.Instance.AddCurrency(1, SoftCurrencyType.Stars);
            StoryTests.Tap(StoryTests.Rows(StoryTests.OpenJournal()).First(x => x.name == quest.Id).goCompleteButton);
            PickSkin("L1_Signboard_Wood");
            var signboard = GameController.Instance.Locations.GetBuildingByName("L1_Signboard");
            Assert.Equal(Building.State.Building, signboard.CurrentState);

            var speedUp = UIMainController.Instance.GetWindow<UISpeedUpPopup>("SpeedUpPopup");
            TestGame.RunUntil(() => speedUp.IsWindowCompletelyOpen(), "SpeedUpPopup did not open");
            StoryTests.Tap(StoryTests.Find(speedUp, "SpeedUp"));
            Assert.Equal(980, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            Assert.Equal(Building.State.WaitingForButton, signboard.CurrentState);
            var hud = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
            StoryTests.Tap(hud.iconsContainer.GetComponentsInChildren<Button>().Single().gameObject);
            TestGame.RunUntil(() => !ActionManager.Instance.IsRunning, "the quest's end did not play");
            Assert.Equal(Quest.State.Complete, quest.Status);
            Assert.Equal(Building.State.Customizeable, signboard.CurrentState);
            Assert.Empty(hud.iconsContainer.GetComponentsInChildren<Button>());

            var building = GameObject.Find("L1_Signboard");
            var press = new PointerEventData(EventSystem.current);
            ExecuteEvents.Execute(building, press, ExecuteEvents.pointerDownHandler);
            Host.RunFrames(80);
            ExecuteEvents.Execute(building, press, ExecuteEvents.pointerUpHandler);
            PickSkin("L1_Signboard_Painted");
            Assert.Equal(830, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            Assert.True(StoryTests.Find(building.transform, "L1_Signboard_Painted").activeSelf);

            TestGame.RunUntil(() => new LocalStorage().GetLocalSaves().buildingData.buildings.Exists(x => x.SkinIDs.Count == 2), "the skin was not saved");
            TestGame.Restart(server);
            signboard = GameController.Instance.Locations.GetBuildingByName("L1_Signboard");
            Assert.Equal(Building.State.Customizeable, signboard.CurrentState);
            Assert.Equal("L1_Signboard_Painted", signboard.CurrentSkin);
            Assert.True(signboard.SkinOptions["L1_Signboard_Wood"].Purchased);
            Assert.True(StoryTests.Find(GameObject.Find("L1_Signboard").transform, "L1_Signboard_Painted").activeSelf);
        });
    }

    /// <summary>
    /// Picks the skin's card in the open skin window and taps its accept.
    /// </summary>
    private static void PickSkin(string skin)
    {
        var window = UIMainController.Instance.GetWindow<UICustomizeBuildingWindow>("CustomizeBuilding");
        TestGame.RunUntil(() => window.IsWindowCompletelyOpen(), "the skin window did not open");
        Host.RunFrames(1);
        var card = window.GetComponentsInChildren<UICustomizeBuildingElement>().Single(x => x.SkinOption.Name == skin);
        StoryTests.Tap(card.gameObject);
        TestGame.RunUntil(() => card.acceptButton.interactable, "the card did not unfold");
        StoryTests.Tap(card.acceptButton.gameObject);
        TestGame.RunUntil(() => window.IsWindowCompletelyClosed(), "the skin window did not close");
    }
}
