/*
 * A pop-up that sells ReturnLizards for coins. SetData lists the collect tasks and the price. The
 * play button spends the price and applies five lizards to the collect-level logic, or opens the
 * bank when coins are short. Closing routes through try-again handlers to Exit or ForceExit, which
 * both fail and end the session.
 */
using UnityEngine;
using TMPro;
using System.Collections.Generic;
using Assets.Scripts.Core;
using Match3Engine;
using Match3Engine.Core.EventSystem;
using EventManager = Match3Engine.Core.EventSystem.EventManager;

public class UILizardRunAwayWindow : UIBaseWindow
{
    public override void OpenWindow()
    {
        base.OpenWindow();
    }

    public override void CloseWindow()
    {
        // Clears the built task rows and resets the price text, so a later open starts blank.
        foreach (Transform child in TaskItemsContainer)
        {
            Destroy(child.gameObject);
        }

        CoinsCount.text = "0";

        base.CloseWindow();
    }

    public Transform TaskItemsContainer;
    public Transform BoostersContainer;
    public TMP_Text CoinsCount;

    public GameObject TaskItemTemplate;

    public UILizardRunAwayWindow SetData(List<CollectingTask> progress)
    {
        // Old rows are destroyed before building, so repeated calls do not stack rows.
        foreach (Transform child in TaskItemsContainer)
        {
            Destroy(child.gameObject);
        }

        foreach (var task in progress)
        {
            // Tasks with a negative TargetId get no row.
            if (task.TargetId >= 0)
            {
                var taskItem = Instantiate(TaskItemTemplate, TaskItemsContainer, false);
                taskItem.GetComponent<UICollectTaskInfo>().SetIcon(task.TargetId);
                taskItem.GetComponent<UICollectTaskInfo>().SetData(task.Collected, task.Need);
            }
        }

        CoinsCount.text = ResourceManager.GetGameSettings().lostLizardDealPrice.ToString();

        // Returned so calls can be chained.
        return this;
    }

    public void ButtonPlayAction()
    {
        if (GameController.HasInstance)
        {
            if (GameController.Instance.TrySpendCoins(ResourceManager.GetGameSettings().lostLizardDealPrice,
                                                      PurchaseCategory.None,
                                                      "-"))
            {
                // Precondition: the session logic must be a CollectLevelLogic, because the as cast
                // gives null otherwise.
                CollectLevelLogic collectLevelLogic = SessionAssistant.logic as CollectLevelLogic;
                collectLevelLogic.ApplyGoods(new ReturnLizards{Count = 5});
                CloseWindow();

                if (AnalyticsController.HasInstance)
                {
                    AnalyticsController.Instance.TrackUseReturnLizard(ResourceManager.GetGameSettings().lostLizardDealPrice);
                }
            }
            else
            {
                // When there are not enough coins, the bank popup opens and this window stays
                // open.
                var popup = UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup");
                popup.OpenPopup(x=>
                {
                });
            }
        }
    }

    public void ButtonCloseAction()
    {
        // Asks the ITryAgainHandler queue, filtered by CanShow, to call Exit with this window's
        // Exit and ForceExit as callbacks.
        EventManager.NotifyResponsibilityQueue<ITryAgainHandler>(x => x.CanShow(),
                                                                 x =>x.Exit(Exit,ForceExit),
                                                                 true);
    }

    protected void Exit()
    {
        // Both exits record the failure, end the session, take a heart, clear the started flag and
        // save before closing.
        SessionAssistant.logic.TrackLevelFailed();
        SessionAssistant.Instance.EndSession();
        GameController.Instance.TrySubstractHeart(false);
        StorageController.Instance.Match3LevelStarted(false);
        StorageController.Instance.SaveAll(true, false, false);

        CloseWindow();
        // Hearts are read after the deduction above; with at least one left the retry window
        // opens, and otherwise the level is quit.
        if (GameController.Instance.GetHearts() >= 1)
        {
            UITryLevelAgainWindow win = UIMainController.Instance.GetWindow<UITryLevelAgainWindow>("TryLevelAgain");
            win.SetData(GameController.Instance.GetMatch3Level(false, false));
            win.OpenWindow();
        }
        else
            GameController.Instance.QuitMatch3Level(false);
    }

    protected void ForceExit()
    {
        SessionAssistant.logic.TrackLevelFailed();
        SessionAssistant.Instance.EndSession();
        GameController.Instance.TrySubstractHeart(false);
        StorageController.Instance.Match3LevelStarted(false);
        StorageController.Instance.SaveAll(true, false, false);

        CloseWindow();
        // Unlike Exit, this always quits without offering a retry.
        GameController.Instance.QuitMatch3Level(false);
    }
}
