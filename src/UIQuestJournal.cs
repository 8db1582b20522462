/*
 * Quest list inside the journal window: UpdateQuests refreshes the current day's pack, the day
 * title and the progress bar, and OnButtonComplete pays for a quest and starts it. Init must run
 * first, because it sets the parent window and subscribes so that closing the window lifts the
 * input block. While a quest starts, input stays blocked, and IsStartingQuest and the storage
 * WaitForReapply flag stay set until one second after the start animation callback.
 */
using System;
using Assets.Scripts.Core;
using Assets.Scripts.Quests;
using RanchoBlastAnalytics;
using UnityEngine;

public class UIQuestJournal : MonoBehaviour
{
    public UIBaseJournalWindow parentWindow;

    public UIQuestsContainer questsContainer;

    public UIProgressBar dailyQuestProgress;

    public TMPro.TMP_Text DayNumberText;


    private BaseQuestPack _lastPack;

    /// <summary>
    /// Open-quest count from the last update; zero means no count is stored yet.
    /// </summary>
    protected int _prevQuestsDifference;

    public bool IsStartingQuest { get; private set; }

    public virtual void Init(UIBaseJournalWindow window)
    {
        parentWindow = window;

        questsContainer.Init(this);

        parentWindow.OnCurrentWindowState += UnlockInputOnCloseWindow;
    }

    /// <summary>
    /// Unsubscribing stops the window from calling into a destroyed journal.
    /// </summary>
    private void OnDestroy()
    {
        if (parentWindow != null)
        {
            parentWindow.OnCurrentWindowState -= UnlockInputOnCloseWindow;
        }
    }

    public virtual void SetActive(bool active)
    {
    }

    public virtual void ClearAllQuests()
    {
        questsContainer.RemoveAllQuests();
    }

    public virtual void UpdateQuests()
    {
        var currentPack = GetCurrentPack();
        questsContainer.SetQuestPack(currentPack);

        if (_lastPack != currentPack)
        {
            _lastPack = currentPack;
        }

        DayNumberText.text = Language.Get(string.Format("Day.{0}", GetCurrentChapter().LocationIndex), "Quests");

        // needQuest counts the quests still open, and a change since the last update turns on the
        // timer.
        var needQuest = currentPack.GetTotalQuestsCount() - currentPack.GetCompletedQuestsCount();
        var showTimer = PreviosQuestCompleted(needQuest);

        questsContainer.UpdateAllTexts();
        questsContainer.RemoveCompletedQuests();
        questsContainer.SortTournamentQuest(questsContainer.elementsRoot);
        questsContainer.AddAvalailableQuests(showTimer);

        // When exactly one quest is left, the bar is filled one step ahead: 5 quests with 4 done
        // give current 5 and previous 3, while 0 done keeps previous at 0.
        var currentProgress = currentPack.GetCompletedQuestsCount();
        var previousProgress = 0.0f;
        if (currentProgress > 0)
        {
            previousProgress = currentProgress - 1;
        }
        var totalQuestsCount = currentPack.GetTotalQuestsCount();
        if (needQuest == 1)
        {
            currentProgress += 1;
        }

        dailyQuestProgress.SetData(totalQuestsCount, currentProgress, previousProgress, showTimer);
    }

    /// <summary>
    /// Returns true only when the open count differs from the stored one. A first call, or any call
    /// after a stored zero, just stores the count, so stored 3 followed by 2 returns true and
    /// stores 2.
    /// </summary>
    protected virtual bool PreviosQuestCompleted(int needQuests)
    {
        if (_prevQuestsDifference == 0)
        {
            _prevQuestsDifference = needQuests;
            return false;
        }

        if (_prevQuestsDifference == needQuests)
        {
            return false;
        }

        _prevQuestsDifference = needQuests;

        return true;
    }

    protected Chapter GetCurrentChapter()
    {
        var questSystem = QuestSystem.Instance;

        return questSystem.GetCurrentChapter();
    }

    protected virtual BaseQuestPack GetCurrentPack()
    {
        return GetCurrentChapter().GetCurrentDay();
    }

    /// <summary>
    /// Any close of the parent window removes the input blocker, so input is never left blocked
    /// after the window closes.
    /// </summary>
    private void UnlockInputOnCloseWindow(UIBaseWindow.WindowState state)
    {
        if (state == UIBaseWindow.WindowState.Closed)
        {
            parentWindow.UnlockInput();
        }
    }

    /// <summary>
    /// Quests with no price in the clicked currency are ignored. When funds are short, coins open
    /// the bank popup with the quest tracked as the IAP source, and any other currency shows the
    /// NotEnoughKeys view.
    /// </summary>
    public virtual void OnButtonComplete(UIQuestElement element)
    {
        var currencyType = element.curencyTypeClicked;

        if (!element.Quest.PriceCurrency.ContainsKey((int) currencyType))
        {
            return;
        }

        var needCurrency = element.Quest.PriceCurrency[(int) currencyType];
        var currencyAmount = GameController.Instance.GetCurrency(currencyType);

        UIBankPopup bankPopup;

        if (needCurrency > currencyAmount)
        {
            if (element.curencyTypeClicked == SoftCurrencyType.Coins)
            {

                IapController.Instance.TrackCurrentSource(IAPSource.Quest, element.Quest.Id);

                bankPopup = UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup");
                bankPopup.OpenPopup(x => {});
            }
            else
            {
                UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").SwitchChildWindow("NotEnoughKeys");
            }

            return;
        }

        
        // The flags and the input block are set before the charge and reset at once if
        // TrySubstractCurrency fails, so a failed charge leaves the journal usable.
        IsStartingQuest = true;
        if (ResourceManager.GetGeneralSettings().DebugMode3)
        {
            Debug.Log("[UIQuestJournal.OnButtonComplete] IsStartingQuest = true");
        }
        parentWindow.BlockInput();

        var questPrice = element.Quest.PriceCurrency[(int) currencyType];

        StorageController.Instance.WaitForReapply = true;
        if (!GameController.Instance.TrySubstractCurrency(questPrice, currencyType, PurchaseCategory.Quests, element.Quest.Id))
        {
            parentWindow.UnlockInput();
            
            IsStartingQuest = false;
            if (ResourceManager.GetGeneralSettings().DebugMode3)
            {
                Debug.Log("[UIQuestJournal.OnButtonComplete] IsStartingQuest = false [0]");
            }
            StorageController.Instance.WaitForReapply = false;
            return;
        }

        if (element.Reward != null)
        {
            element.Reward.Use();
        }

        if (RanchoBlastAnalyticsController.HasInstance &&
            Constants.questsForTutor.Contains(element.Quest.Id))
        {
            RanchoBlastAnalyticsController.Instance.TrackTutorialSequenceEventNEW($"quest_{element.Quest.Id}_start");
        }

        if (RanchoBlastAnalyticsController.HasInstance)
        {
            RanchoBlastAnalyticsController.Instance.QuestStarted(element.Quest.Id, element.curencyTypeClicked, questPrice);
        }

        AudioManager.Instance.PlayDefaultUISound(AudioClipType.QuestDone);

        // Both branches close the journal, start the quest and clear the flags one second later;
        // they differ only in the animation played first.
        if (!element.ShouldHideQuestElement())
        {
            element.PlayFlyingCurrency(() =>
            {
                parentWindow.SwitchWindow(string.Empty);
                
                element.Quest.Start();
                
                InvokeHelper.Invoke(() =>
                {
                    IsStartingQuest = false;
                    if (ResourceManager.GetGeneralSettings().DebugMode3)
                    {
                        Debug.Log("[UIQuestJournal.OnButtonComplete] IsStartingQuest = false [1]");
                    }
                    StorageController.Instance.WaitForReapply = false;
                }, 1.0f);
            });
        }
        else
        {
            element.PlayStartQuestAnimation(() =>
            {
                parentWindow.SwitchWindow(string.Empty);
                element.Quest.Start();
                
                InvokeHelper.Invoke(() =>
                {
                    IsStartingQuest = false;
                    if (ResourceManager.GetGeneralSettings().DebugMode3)
                    {
                        Debug.Log("[UIQuestJournal.OnButtonComplete] IsStartingQuest = false [2]");
                    }
                    StorageController.Instance.WaitForReapply = false;
                }, 1.0f);
            });
        }
    }

    /// <summary>
    /// When SkipTimer does not finish the quest, the bank popup opens with the quest as the IAP
    /// source.
    /// </summary>
    public virtual void OnSpeedUpButton(UIQuestElement element)
    {
        var completed = element.Quest.SkipTimer();

        if (completed)
        {
            element.UpdateElement();
        }
        else
        {
            IapController.Instance.TrackCurrentSource(IAPSource.Quest, element.Quest.Id);

            var bankPopup = UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup");
            bankPopup.OpenPopup(x => { });
        }
    }

    /// <summary>
    /// The journal closes before the quest is completed and reported to analytics.
    /// </summary>
    public virtual void OnButtonFinish(UIQuestElement element)
    {
        parentWindow.SwitchWindow(string.Empty);
        element.Quest.Complete();

        RanchoBlastAnalyticsController.Instance.QuestCompleted(element.Quest.Id);
    }
}
