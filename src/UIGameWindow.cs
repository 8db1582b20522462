/*
 * Keeps the main heads-up display in step with game state: hearts count and recovery timer, soft
 * currency counts, the current match-3 level, the reward chest button and the social sign-in
 * buttons. CreateWindow subscribes to GameController events and scene-load notifications, and
 * fills everything through UpdateElements as soon as stored progress is ready; OnDestroy removes
 * those subscriptions. Button handlers open popups through UIMainController and hide or show HUD
 * groups (bottom, top, left) so the popups are not covered; ShowHUD, HideHUD and ShowDefaultPanel
 * combine those groups. The static change counters and the static OnAnimationsCompleted event are
 * shared by every instance, and the event is emptied each time it fires.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core;
using Assets.Scripts.Cutscene;
using Assets.Scripts.Quests;
using Assets.Scripts.Utilities;
using DG.Tweening;
using Match3Engine;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class UIGameWindow : UISimpleWindow, ILocalize {
    /// <summary>
    /// Static, so shared by every instance; PlayCoinAnimation sets it back to zero once it starts
    /// its animation.
    /// </summary>
    public static int LastMoneyChange;
    /// <summary>
    /// Static like LastMoneyChange; PlayStarAnimation sets it back to zero once it starts its
    /// animation.
    /// </summary>
    public static int LastKeysChange;

    public delegate void ProgressAnimationsCallBack();

    /// <summary>
    /// Raised by AnimationsCompleted, which then removes every subscriber, so each subscription
    /// fires at most once.
    /// </summary>
    public static event ProgressAnimationsCallBack OnAnimationsCompleted;

    public TMPro.TMP_Text heartsCountTextElement;
    public TMPro.TMP_Text heartsTimerTextElement;
    public TMPro.TMP_Text heartsFullTextElement;

    public TMPro.TMP_Text levelMatch3TextElement;
    public UIStandardButtonAnimation playLevelButtonStandardAnimation;

    public GameObject heartsInfinitySign;
    public UIUpdater heartsTimerUpdater;

    public UIDialogueBubble dialogueBubble;
    public UIBubbles bubbles;

    public UIElementBaseAnimation journalButtonAnimation;
    public UIElementBaseAnimation match3LevelButtonAnimation;

    public UIElementBaseAnimation topElementsAnimation;
    public UIElementBaseAnimation leftElementsAnimation;

    public UIBlackoutScreen blackoutScreen;

    public UINotificationsPanel notificationsPanel;
    public UIEventNotificationController eventNotificationController;

    public Button blastInstructionButton;
    public UIBuildingIconsContainer iconsContainer;

    public UIQuestNotification questNotification;
    public UIQuestCountNotification questCountNotification;

    public RectTransform coinTransform;
    public RectTransform horseshoeTransform;
    public RectTransform playButtonTransform;

    public GameObject needPlayLevelHint;
    public GameObject needOpenJournalHint;
    public GameObject needOpenChestHint;
    public Transform crossPromoIcons;

    [SerializeField] GameObject _gpButton;
    [SerializeField] GameObject _gpAchievementButton;

    /// <summary>
    /// Backing field for the ChestsRewardsSettings property, filled on first access.
    /// </summary>
    private ChestsRewardsSettings chestsRewardsSettings;

    public UICurrencyController currencyController;

    [Header("Reward Chest")]
    public GameObject Chest;

    /// <summary>
    /// Loads the settings on first access and caches them. If the load returns null, every access
    /// logs an error and returns null, and the next access tries the load again because the field
    /// is still null.
    /// </summary>
    private ChestsRewardsSettings ChestsRewardsSettings {
        get {
            if (chestsRewardsSettings == null) {
                chestsRewardsSettings = ResourceManager.GetChestsRewardsSettings();
            }

            if (chestsRewardsSettings == null) {
                DebugHelper.LogError("ResourceManager.GetChestsRewardsSettings() is null!", DebugLogType.Important);
            }

            return chestsRewardsSettings;
        }
    }

    public GameObject AvailableChestBlock;

    public GameObject[] lockedChestBlocks;

    public Animator RewardChestAnimator;
    public TMPro.TMP_Text AvailableChestText;
    public TMPro.TMP_Text LockedChestText;

    private bool _isBottomElementsShown = true;

    /// <summary>
    /// When storage is missing or not ready, the first refresh waits for the ProgressLoaded event;
    /// otherwise the UI is filled at once. OnDestroy removes the ProgressLoaded handler in both
    /// cases, which does nothing if it was never added.
    /// </summary>
    protected override void CreateWindow() {
        base.CreateWindow();
        if (!StorageController.HasInstance || !StorageController.Instance.isReady) {
            GameController.Instance.ProgressLoaded += OnProgressLoaded;
        } else {
            UpdateElements();
        }

        GameController.Instance.HeartsChanged += OnHeartsChanged;
        GameController.Instance.CoinsChanged += OnCoinsChanged;
        // CoinsChanged and OnCurrencyChanged go to the two OnCoinsChanged overloads; the one
        // taking a SoftCurrencyType refreshes only the item for that type.
        GameController.Instance.OnCurrencyChanged += OnCoinsChanged;
        GameController.Instance.StarsChanged += OnStarsChanged;
        GameController.Instance.Mathc3LevelChanged += OnMatch3LevelChanged;

        SceneLoader.OnSceneWasLoaded += SceneLoaderOnSceneWasLoaded;


        // The chest button is refreshed after an update instead of immediately, and the refresh is
        // skipped while GameController has no SafesController.
        this.AfterUpdate(() => {
            if (GameController.Instance.SafesController != null) {
                RefreshChestButton();
            }
        });
    }

    private void OnMatch3LevelChanged(ValueChangedArgs<int> args) {
        UpdateRewardChestButton();
    }

    /// <summary>
    /// GameController handlers are removed only while its instance still exists. The static
    /// SceneLoader event is always cleared, because a static event would otherwise keep a reference
    /// to this destroyed window and keep calling it.
    /// </summary>
    private void OnDestroy() {
        if (GameController.HasInstance) {
            GameController.Instance.ProgressLoaded -= OnProgressLoaded;
            GameController.Instance.HeartsChanged -= OnHeartsChanged;
            GameController.Instance.CoinsChanged -= OnCoinsChanged;
            GameController.Instance.StarsChanged -= OnStarsChanged;
            GameController.Instance.Mathc3LevelChanged -= OnMatch3LevelChanged;
            GameController.Instance.OnCurrencyChanged -= OnCoinsChanged;
        }

       

        SceneLoader.OnSceneWasLoaded -= SceneLoaderOnSceneWasLoaded;
    }

    /// <summary>
    /// Only MessagesCounterUpdated is handled: its args are read as UIEventsMessagesArgs, and their
    /// count goes to the hearts notifications. Every other event type is ignored.
    /// </summary>
    public override void ReceiveUIEvents(UIEventsArgs args) {
        switch (args.eventType) {
            case UIEventType.MessagesCounterUpdated:
                UIEventsMessagesArgs msgArgs = args as UIEventsMessagesArgs;
                notificationsPanel.UpdateHeartsNotifications(msgArgs.count);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// TryInitRewardChest runs before the ActionManager check, so the taken-chest counter is seeded
    /// even when the click is then ignored. If a chest is available, the claim popup opens with
    /// source Chest and the pumping animation and open-chest hint stop. Otherwise the blast chest
    /// popup opens.
    /// </summary>
    public void OnRewardChestClick() {
        TryInitRewardChest();
        if (ActionManager.HasInstance && ActionManager.Instance.IsRunning) {
            if (ResourceManager.GetGeneralSettings().DebugMode2) {
                Debug.Log("OnRewardChestClick while ActionManager is Running");
            }

            return;
        }
        
        if (GameController.Instance.IsChestAvailable) {
            UIRewardChestPopup popup = UIMainController.Instance.GetWindow<UIRewardChestPopup>("RewardChestPopup");
            popup.SetData(null, CurrencySource.Chest);
            popup.OpenWindow();

            RewardChestAnimator.SetBool("Pumping", false);
            if (needOpenChestHint.activeSelf) {
                needOpenChestHint.SetActive(false);
            } 
        } else {
            UIBlastChestPopup popup = UIMainController.Instance.GetWindow<UIBlastChestPopup>("BlastChestPopup");
            popup.OpenWindow();
        }
    }

    /// <summary>
    /// Seeds the taken-chest counter once with the number of chest steps the current level has
    /// already passed. For example, with a step of 10, level 25 gives 25 / 10 = 2 by integer
    /// division. The saved flag makes every later call return at once, and the save skips the game
    /// server.
    /// </summary>
    public static void TryInitRewardChest() {
        if (StorageController.Instance.Progress.RewardChestInitialized)
            return;

        StorageController.Instance.Progress.RewardChestTaked = GameController.Instance.GetMatch3Level(false, false) / Constants.REWARD_CHEST_LEVEL_STEP;
        StorageController.Instance.Progress.RewardChestInitialized = true;
        StorageController.Instance.SaveAll(withGameServer: false);
    }

    /// <summary>
    /// Full hearts or active unlimited lives open the plain lives popup; any other case offers more
    /// lives. For example, with maxHearts 5 and 3 hearts, GetMoreLives opens.
    /// </summary>
    public void OnHeartsButtonClick() {
        if (GameController.Instance.GetHearts() >= ResourceManager.GetGameSettings().maxHearts ||
            GameController.Instance.IsUnlimitedLivesActive) {
            UILivesPopup popup = UIMainController.Instance.GetWindow<UILivesPopup>("LivesPopup");
            popup.OpenPopup(callback => { });
        } else {
            UIMoreLivesPopUp popup = UIMainController.Instance.GetWindow<UIMoreLivesPopUp>("GetMoreLives");
            popup.OpenWindow();
        }
    }

    public void OnCoinsButtonClick() {
        IapController.Instance.TrackCurrentSource(IAPSource.Bank, "Bank");
        UIBankPopup popup = UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup");
        popup.OpenPopup(callback => { });
    }

    public void OnStarsButtonClick() {
        UIMainController.Instance.GetWindow("ReceiveKeys").OpenWindow();
    }

    public void OnCurrencyButtonClick(SoftCurrencyType currencyType) {
        if (SceneLoader.Instance.IsLoadingQueue) {
            return;
        }

        // One popup instance serves every currency, so its currencyType must be set before
        // OpenWindow for it to show the requested currency.
        UIReceiveCurrencyPopup popup = UIMainController.Instance.GetWindow<UIReceiveCurrencyPopup>("ReceiveCurrencyPopup");
        popup.currencyType = currencyType;
        popup.OpenWindow();
    }

    /// <summary>
    /// The settings child window covers the lower HUD, so the bottom elements are hidden with it.
    /// </summary>
    public void OnSettingsButtonClick() {
        SwitchChildWindow("Settings");
        HideBottomElements();
    }

    /// <summary>
    /// Authentication is asynchronous. The UpdateGPButtons call at the end runs at once with the
    /// old state. The callback refreshes the buttons again only on success, after caching the user,
    /// updating server account data and flagging storage to connect to social services.
    /// </summary>
    public void OnGpButtonClick() {
        if (!SocialServices.SocialServicesPlatform.IsAuthenticated()) {
            SocialServices.SocialServicesPlatform.Authenticate((ok) => {
                if (ok) {
                    SocialServices.SocialServicesPlatform.CacheUser();
                    GameServer.Instance.UpdateAccountData(null);
                    UpdateGPButtons();
                    StorageController.IsNeedConnectToSocialServices = true;
                }
            });
        }
        
        UpdateGPButtons();
    }
    
    /// <summary>
    /// Achievements are shown only when a Play Games instance exists and its local user is
    /// authenticated; otherwise the click only refreshes the buttons.
    /// </summary>
    public void OnGpAchievementsButtonClick() {
        if (ResourceManager.GetGeneralSettings().DebugGPS) {
            if (GooglePlayGames.PlayGamesPlatform.Instance != null) {
                Debug.Log("PlayGamesPlatform.Instance.localUser.auth: " + GooglePlayGames.PlayGamesPlatform.Instance.localUser.authenticated);
            }
        }

        if (GooglePlayGames.PlayGamesPlatform.Instance != null && GooglePlayGames.PlayGamesPlatform.Instance.localUser.authenticated) {
            if (ResourceManager.GetGeneralSettings().DebugMode2) {
                Debug.Log("[OnGpButtonClick] PlayGamesPlatform.ShowAchievementsUI");
            }

            GooglePlayGames.PlayGamesPlatform.Instance.ShowAchievementsUI();
        }
        
        UpdateGPButtons();
    }

    /// <summary>
    /// Past playableLevelsLimit there is no level to play, so the button leads to safes instead.
    /// For example, with a limit of 200, level 201 goes straight to OpenSafes if the safes
    /// controller is active. If not, the NoLevelsTrySafes popup opens OpenSafes only when accepted.
    /// The bottom HUD is hidden while that popup is up and is restored in its callback whatever the
    /// answer.
    /// </summary>
    public void OnStartMatch3ButtonClick() {
        int limit = ResourceManager.GetGameSettings().playableLevelsLimit;
        if (GameController.Instance.GetMatch3Level() > limit) {
            if (ActionManager.Instance.IsRunning)
                return;

            if (GameController.Instance.SafesController.IsActive) {
                UIMainController.Instance.GetWindow("OpenSafes").OpenWindow();
            } else {
                var window = UIMainController.Instance.GetWindow<UIPopupWindow>("NoLevelsTrySafes");
                window.OpenPopup((x) => {
                    if (x.CallbackType == PopupCallbackType.Accepted) {
                        UIMainController.Instance.GetWindow("OpenSafes").OpenWindow();
                    }

                    ShowBottomElements();
                });
                HideBottomElements();
            }
        } else {
            OnStartMatch3ButtonClick(Match2Type.Default);
        }
    }

    /// <summary>
    /// Does nothing while an action is running. Otherwise it sets the level type, tracks the play
    /// in analytics, opens TasksForLevel, and hides the bottom elements, the left elements and the
    /// bubbles so they do not overlap the popup.
    /// </summary>
    public void OnStartMatch3ButtonClick(Match2Type type) {
        if (ActionManager.Instance.IsRunning)
            return;

        LevelLoadController.SetMatch3Type(type);
        MonoSingleton<RanchoBlastAnalytics.RanchoBlastAnalyticsController>.Instance.TrackPlayLevel();
        var popup = UIMainController.Instance.GetWindow("TasksForLevel");
        popup.OpenWindow();
        HideBottomElements();
        HideLeftElements();
        ShowBubbleElements(false);
    }

    /// <summary>
    /// Same as the one-argument overload, but it also stores the level key in LevelLoadController
    /// and leaves the left elements visible.
    /// </summary>
    public void OnStartMatch3ButtonClick(Match2Type type, string key) {
        if (ActionManager.Instance.IsRunning)
            return;

        LevelLoadController.SetMatch3Type(type);
        LevelLoadController.LevelKey = key;
        MonoSingleton<RanchoBlastAnalytics.RanchoBlastAnalyticsController>.Instance.TrackPlayLevel();
        var popup = UIMainController.Instance.GetWindow("TasksForLevel");
        popup.OpenWindow();
        HideBottomElements();
        ShowBubbleElements(false);
    }

    /// <summary>
    /// Closes any child window and brings back the whole HUD and the bubbles; the customization
    /// window calls this when it closes.
    /// </summary>
    public void ShowDefaultPanel() {
        SwitchChildWindow(string.Empty);
        ShowHUD();
        ShowBubbleElements(true);
    }

    public void OpenCutScene() {
        UICharacterDialogueWindow dialogueWindow = UIMainController.Instance.GetWindow<UICharacterDialogueWindow>("CharacterDialogue");
        dialogueWindow.OpenCutScene();
        HideBottomElements();
        HideTopElements();
    }

    /// <summary>
    /// The wrapped callback runs the caller's callback first and only then restores the default
    /// panel. Free customization also hides the top elements, and through them the left ones.
    /// </summary>
    public void OpenCustomizeBuildingWindow(Building building, Action<PopupCallbackParameters> callback, bool freeCustomization = false) {
        UICustomizeBuildingWindow customizationWindow = UIMainController.Instance.GetWindow<UICustomizeBuildingWindow>("CustomizeBuilding");
        customizationWindow.OpenCustomizeBuildingWindow(building, (x) => {
            callback.Invoke(x);
            ShowDefaultPanel();
        }, freeCustomization);
        HideBottomElements();

        if (freeCustomization) {
            HideTopElements();
        }
    }

    /// <summary>
    /// Ignored while an action is running; game-server saves are checked before the journal opens.
    /// </summary>
    public void OpenJournal() {
        if (ActionManager.Instance.IsRunning) {
            return;
        }

        HideBottomElements();
        GameServer.Instance.CheckSaves();
        UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal").OpenWindow();
    }

    /// <summary>
    /// Opens the journal without the ActionManager check and without CheckSaves.
    /// </summary>
    public void ForceOpenJournal() {
        HideBottomElements();
        UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal").OpenWindow();
    }

    /// <summary>
    /// Re-runs the hearts and reward chest refresh so the chest labels, which come from
    /// Language.Get, are rebuilt in the new language.
    /// </summary>
    public void OnLanguageSwitch() {
        UpdateHearts();
        UpdateRewardChestButton();
    }

    public void ShowHUD() {
        ShowBottomElements();
        ShowTopElements();
    }

    public void HideHUD() {
        HideBottomElements();
        HideTopElements();
    }

    /// <summary>
    /// Coins fly to the coin icon and Stars to the horseshoe icon; any other currency type falls
    /// back to the play button.
    /// </summary>
    public Transform GetCurrencyFlyTarget(SoftCurrencyType type) {
        switch (type) {
            case SoftCurrencyType.Coins:
                return coinTransform;
            case SoftCurrencyType.Stars:
                return horseshoeTransform;
        }

        return playButtonTransform;
    }

    public void ShowBubbleElements(bool show) {
        bubbles.SetActiveBubbles(show);
    }

    /// <summary>
    /// Full refresh, run from CreateWindow, from ProgressLoaded and after Level_scene loads.
    /// Currency items are generated before any counts are written into them.
    /// </summary>
    void UpdateElements() {
        currencyController.GenerateCurrency(this);
        UpdateHearts();
        UpdateCurrencysCount();
        UpdateLevelMatch3();
        UpdateRewardChestButton();
        UpdateGPButtons();
    }

    /// <summary>
    /// Handles three states. An available chest gets the pumping animation and claim text. With no
    /// chest in the Default match type, the locked text shows NextChestLevel. With no chest in any
    /// other match type, the texts are left alone, and the available block and every locked block
    /// end up hidden.
    /// </summary>
    public void UpdateRewardChestButton() {
        if (GameController.Instance.IsChestAvailable) {
            RewardChestAnimator.enabled = true;
            RewardChestAnimator.SetBool("Pumping", true);
            AvailableChestText.text = Language.Get("RewardChest.Claim", "Common");

            // The hint appears only up to MAX_LEVEL_TO_HINT_CHEST and is switched off at any
            // higher level.
            needOpenChestHint.SetActive((GameController.Instance.GetMatch3Level() <= Constants.MAX_LEVEL_TO_HINT_CHEST));

        } else if (LevelLoadController.Match2Type == Match2Type.Default) {
            RewardChestAnimator.SetBool("Pumping", false);
            LockedChestText.text = string.Format(Language.Get("RewardChest.ReachLevel", "Common"),
                GameController.Instance.NextChestLevel);
        }

        AvailableChestBlock.SetActive(GameController.Instance.IsChestAvailable);

        foreach (var item in lockedChestBlocks) {
            item.SetActive(!GameController.Instance.IsChestAvailable &&
                           LevelLoadController.Match2Type == Match2Type.Default);
        }
    }

    void UpdateLevelMatch3() {
        levelMatch3TextElement.text = GameController.Instance.GetMatch3Level().ToString();

        // Twitching starts from level 10, and only when PeriodicTwitching is enabled; in every
        // other case it is stopped.
        if (GameController.Instance.GetMatch3Level() >= 10 && playLevelButtonStandardAnimation.PeriodicTwitching) {
            playLevelButtonStandardAnimation.StartPeriodicTwitch();
        } else {
            playLevelButtonStandardAnimation.StopPeriodicTwitching();
        }
    }

    /// <summary>
    /// The count text is written only without unlimited lives, because the infinity sign replaces
    /// it then. The callback passed to heartsTimerUpdater refreshes the infinity sign and the timer
    /// text each time it runs.
    /// </summary>
    void UpdateHearts() {
        if (!GameController.Instance.IsUnlimitedLivesActive) {
            heartsCountTextElement.text = GameController.Instance.GetHearts().ToString();
        }

        heartsTimerUpdater.StartUpdater(() => {
            UpdateInfinityLives();

            // At the heart limit without unlimited lives, the full label is shown and the timer is
            // blanked. With unlimited lives, the label is hidden and the timer shows the unlimited
            // time left.
            if (GameController.Instance.IsHeartsLimitReached()) {
                if (!GameController.Instance.IsUnlimitedLivesActive) {
                    if (!heartsFullTextElement.gameObject.activeSelf) {
                        heartsFullTextElement.gameObject.SetActive(true);
                    }

                    heartsTimerTextElement.text = string.Empty;
                } else {
                    if (heartsFullTextElement.gameObject.activeSelf) {
                        heartsFullTextElement.gameObject.SetActive(false);
                    }

                    heartsTimerTextElement.text = GetHeartRecoveryTimeLeftString();
                }

                return;
            }

            // Below the limit the full label is hidden and the timer counts down to the next
            // heart, or the unlimited time when that is active.
            if (heartsFullTextElement.gameObject.activeSelf) {
                heartsFullTextElement.gameObject.SetActive(false);
            }

            heartsTimerTextElement.text = GetHeartRecoveryTimeLeftString();
        }, delay: .5f);
    }

    /// <summary>
    /// Swaps the count text for the infinity sign and back. When the count reappears its text is
    /// refreshed first, because UpdateHearts skips writing it while unlimited lives are active.
    /// </summary>
    void UpdateInfinityLives() {
        if (GameController.Instance.IsUnlimitedLivesActive) {
            if (heartsCountTextElement.gameObject.activeSelf)
                heartsCountTextElement.gameObject.SetActive(false);
            if (!heartsInfinitySign.activeSelf)
                heartsInfinitySign.SetActive(true);
        } else {
            if (!heartsCountTextElement.gameObject.activeSelf) {
                heartsCountTextElement.text = GameController.Instance.GetHearts().ToString();
                heartsCountTextElement.gameObject.SetActive(true);
            }

            if (heartsInfinitySign.activeSelf)
                heartsInfinitySign.SetActive(false);
        }
    }

    /// <summary>
    /// Unlimited lives time replaces the heart recovery time. For example, 3725 seconds is 1 h 2
    /// min 5 s, giving 01:02:05, and 125 seconds gives 02:05. Hours come from TotalHours, so 90000
    /// seconds shows 25:00:00 rather than wrapping past a day.
    /// </summary>
    string GetHeartRecoveryTimeLeftString() {
        int secondsLeft = GameController.Instance.GetHeartRecoveryTimeLeft();
        if (GameController.Instance.IsUnlimitedLivesActive) {
            secondsLeft = GameController.Instance.UnlimitedLivesTimeLeft;
        }

        TimeSpan timeSpan = new TimeSpan(0, 0, (int)secondsLeft);
        int hours = (int)Math.Floor(timeSpan.TotalHours);
        if (hours > 0) {
            return string.Format("{0:00}:{1:00}:{2:00}", hours, timeSpan.Minutes, timeSpan.Seconds);
        }

        return string.Format("{0:00}:{1:00}", timeSpan.Minutes, timeSpan.Seconds);
    }

    /// <summary>
    /// Writes the count into each item of the currency controller, each item showing GetCurrency
    /// for its own type.
    /// </summary>
    void UpdateCurrencysCount() {
        foreach (KeyValuePair<int, UICurrencyItem> item in currencyController.items) {
            item.Value.SetText(GameController.Instance.GetCurrency(item.Value.type).ToString());
        }
    }

    /// <summary>
    /// Refreshes a single currency item; the coins and stars helpers below are shortcuts for it.
    /// </summary>
    void UpdateCurrencyCount(SoftCurrencyType type) {
        currencyController.GetCurrencyItem(type).SetText(GameController.Instance.GetCurrency(type).ToString());
    }

    void UpdateCoinsCount() {
        UpdateCurrencyCount(SoftCurrencyType.Coins);
    }

    void UpdateStarsCount() {
        UpdateCurrencyCount(SoftCurrencyType.Stars);
    }

    /// <summary>
    /// Runs only for levels 2 to 9 and while no FUE action is running; the early returns leave the
    /// hint as it was. The hint shows when the first available quest of the current day cannot be
    /// afforded. For example, a quest costing 3 stars with 2 owned shows it if the quest has no
    /// price under key 1. If it does have one, that price must also exceed the coins.
    /// </summary>
    void TryShowPlayLevelHint() {
        if (GameController.Instance.GetMatch3Level() >= 10)
            return;
        if (GameController.Instance.GetMatch3Level() <= 1)
            return;
        if (ActionManager.HasInstance && ActionManager.Instance.IsFUERunning)
            return;

        try {
            var day = QuestSystem.Instance.GetCurrentChapter().GetCurrentDay();
            var availableQuests = day.GetAvailableQuests();
            if (availableQuests.Count == 0) {
                return;
            }

            var quest = availableQuests[0];

            bool notEnoughStars = quest.PriceStars > GameController.Instance.GetCurrency(SoftCurrencyType.Stars);
            int price;
            if (quest.PriceCurrency.TryGetValue(1, out price)) {
                bool notEnoughMoney = price > GameController.Instance.GetCurrency(SoftCurrencyType.Coins);
                needPlayLevelHint.SetActive(notEnoughStars && notEnoughMoney);
            } else {
                needPlayLevelHint.SetActive(notEnoughStars);
            }
        } catch (Exception e) {
            Debug.LogException(e);
        }
    }

    /// <summary>
    /// Builds a three-point Catmull-Rom path whose middle point lies a quarter of the way from
    /// start to end in x and halfway in y, with z at 0. For example, start (0,0) and end (40,20)
    /// give (10,10). The coin item moves along it for one second after a one-second delay and is
    /// deactivated when the tween completes.
    /// </summary>
    void PlayCoinAnimation() {
        var coins = currencyController.GetCurrencyItem(SoftCurrencyType.Coins);
        Vector3 start = coins.GetIconTransform().localPosition;
        Vector3 end = coins.GetIconTransform().localPosition;

        Vector3 centerPos = new Vector3((end.x - start.x) / 4 + start.x,
            start.y + (end.y - start.y) / 2);

        Vector3[] path = {
            start,
            centerPos,
            end
        };


        Transform rewardedCoinsAnimation = coins.transform;

        rewardedCoinsAnimation.gameObject.SetActive(true);
        rewardedCoinsAnimation.DOLocalPath(path, 1f, PathType.CatmullRom, PathMode.Full3D, 10).SetDelay(1).
            OnComplete(() => { rewardedCoinsAnimation.gameObject.SetActive(false); });

        // The counter is reset as soon as the tween is started, not when it completes.
        LastMoneyChange = 0;
    }

    /// <summary>
    /// Same path construction as PlayCoinAnimation, but it moves the stars item's rewardedAnimation
    /// transform instead of the item itself.
    /// </summary>
    void PlayStarAnimation() {
        var start = currencyController.GetCurrencyItem(SoftCurrencyType.Stars).GetIconTransform().localPosition;
        var end = currencyController.GetCurrencyItem(SoftCurrencyType.Stars).GetIconTransform().localPosition;

        Vector3 centerPos = new Vector3((end.x - start.x) / 4 + start.x,
            start.y + (end.y - start.y) / 2);

        Vector3[] path = {
            start,
            centerPos,
            end
        };


        Transform rewardedStarsAnimation = currencyController.GetCurrencyItem(SoftCurrencyType.Stars).rewardedAnimation;
        rewardedStarsAnimation.gameObject.SetActive(true);
        rewardedStarsAnimation.DOLocalPath(path, 1f, PathType.CatmullRom, PathMode.Full3D, 10).SetDelay(1).
            OnComplete(() => { rewardedStarsAnimation.gameObject.SetActive(false); });

        LastKeysChange = 0;
    }

    void OnProgressLoaded(GameEventArgs args) {
        UpdateElements();
    }

    void OnHeartsChanged(ValueChangedArgs<int> args) {
        UpdateHearts();
    }

    /// <summary>
    /// Handler for OnCurrencyChanged, which reports which currency changed.
    /// </summary>
    void OnCoinsChanged(SoftCurrencyType type, ValueChangedArgs<int> args) {
        UpdateCurrencyCount(type);
    }

    /// <summary>
    /// Handler for CoinsChanged, which always refreshes the coins item.
    /// </summary>
    void OnCoinsChanged(ValueChangedArgs<int> args) {
        UpdateCoinsCount();
    }

    void OnStarsChanged(ValueChangedArgs<int> args) {
        UpdateStarsCount();
    }

    /// <summary>
    /// The chest stays visible while levels are still playable; past the limit it shows only if a
    /// chest is waiting to be claimed. For example, with a limit of 200, level 201 with no chest
    /// hides it.
    /// </summary>
    public void RefreshChestButton() {
        var isPlayableLevel = GameController.Instance.GetMatch3Level() <=
                              ResourceManager.GetGameSettings().playableLevelsLimit;
        Chest.SetActive(isPlayableLevel || GameController.Instance.IsChestAvailable);
    }

    /// <summary>
    /// Also hides the play-level hint and the event notifications anchored bottom-left or
    /// bottom-right.
    /// </summary>
    public void HideBottomElements() {
        journalButtonAnimation.HideElement();
        match3LevelButtonAnimation.HideElement();
        notificationsPanel.gameObject.SetActive(false);
        if (needPlayLevelHint.activeSelf)
            needPlayLevelHint.SetActive(false);

        eventNotificationController.HideNotifications();
        var bottomLeftAnchors = eventNotificationController.placements.Where(anchor => anchor.anchor == NotificationAnchor.LeftBottom || anchor.anchor == NotificationAnchor.RightBottom);
        foreach (var anchor in bottomLeftAnchors) {
            anchor.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Deactivates the objects instead of animating them out; the Show methods reactivate each one
    /// before animating it in.
    /// </summary>
    public void DisableHUDElements() {
        journalButtonAnimation.gameObject.SetActive(false);
        match3LevelButtonAnimation.gameObject.SetActive(false);
        topElementsAnimation.gameObject.SetActive(false);
        leftElementsAnimation.gameObject.SetActive(false);
    }

    /// <summary>
    /// The objects may have been deactivated by DisableHUDElements, so they are activated before
    /// ShowElement. The play-level hint that hiding switched off is checked again at the end.
    /// </summary>
    public void ShowBottomElements() {
        if (!journalButtonAnimation.gameObject.activeSelf)
            journalButtonAnimation.gameObject.SetActive(true);
        if (!match3LevelButtonAnimation.gameObject.activeSelf)
            match3LevelButtonAnimation.gameObject.SetActive(true);

        journalButtonAnimation.ShowElement();
        match3LevelButtonAnimation.ShowElement();
        notificationsPanel.gameObject.SetActive(true);

        eventNotificationController.ShowNotifications();
        var bottomLeftAnchors = eventNotificationController.placements.Where(anchor => anchor.anchor == NotificationAnchor.LeftBottom || anchor.anchor == NotificationAnchor.RightBottom);
        foreach (var anchor in bottomLeftAnchors) {
            anchor.gameObject.SetActive(true);
        }

        TryShowPlayLevelHint();
    }

    /// <summary>
    /// Hiding the left column also hides both social buttons.
    /// </summary>
    public void HideLeftElements() {
        leftElementsAnimation.HideElement(UIAnimationMode.Default);
        UpdateGPButtons(active: false);
    }

    /// <summary>
    /// Applies the same chest visibility rule as RefreshChestButton each time the left column is
    /// shown, then sets the social buttons from the authentication state.
    /// </summary>
    public void ShowLeftElements() {
        var isPlayableLevel = GameController.Instance.GetMatch3Level() <=
                              ResourceManager.GetGameSettings().playableLevelsLimit;
        Chest.SetActive(isPlayableLevel || GameController.Instance.IsChestAvailable);
        if (!leftElementsAnimation.gameObject.activeSelf)
            leftElementsAnimation.gameObject.SetActive(true);

        leftElementsAnimation.ShowElement();
        UpdateGPButtons(active: true);
    }

    /// <summary>
    /// Hiding the top cascades to the left elements, and the instruction button cannot be pressed
    /// while hidden.
    /// </summary>
    void HideTopElements() {
        blastInstructionButton.interactable = false;
        topElementsAnimation.HideElement();
        HideLeftElements();
    }

    void ShowTopElements() {
        blastInstructionButton.interactable = true;
        if (!topElementsAnimation.gameObject.activeSelf)
            topElementsAnimation.gameObject.SetActive(true);

        topElementsAnimation.ShowElement();
        ShowLeftElements();
    }

    /// <summary>
    /// Runs on every scene load. The full refresh and the delayed OnAnimationsCompleted happen only
    /// when Level_scene is the new scene, but the play-level hint is checked again after any scene.
    /// </summary>
    private void SceneLoaderOnSceneWasLoaded(string lastScene, string currentScene) {
        if (currentScene == "Level_scene") {
            UpdateElements();
            // The reminders of a won level wait until the garden is back in view.
            this.After(2f, AnimationsCompleted);
        }

        TryShowPlayLevelHint();
    }

    /// <summary>
    /// Invokes and then clears every subscriber, so each subscription is one-shot and must be added
    /// again before the next Level_scene load.
    /// </summary>
    protected virtual void AnimationsCompleted() {
        if (OnAnimationsCompleted != null)
            OnAnimationsCompleted();
        OnAnimationsCompleted = null;
    }

    /// <summary>
    /// With active true, the sign-in button shows when not authenticated and the achievements
    /// button when authenticated. With null, the same rule applies only if either button is already
    /// active in the hierarchy, so buttons hidden with the left column stay hidden. With false,
    /// both are hidden.
    /// </summary>
    void UpdateGPButtons(bool? active = null) {
        bool signing = true;
        // Counts as authenticated only when a Play Games instance exists and its local user
        // reports authenticated.
        var authenticated = GooglePlayGames.PlayGamesPlatform.Instance != null && GooglePlayGames.PlayGamesPlatform.Instance.localUser.authenticated;
        if (active == signing && active.HasValue) {
            _gpButton.SetActive(!authenticated);
            _gpAchievementButton.SetActive(authenticated);
        } else if (!active.HasValue) {
            if (_gpButton.activeInHierarchy || _gpAchievementButton.activeInHierarchy) {
                _gpButton.SetActive(!authenticated);
                _gpAchievementButton.SetActive(authenticated);
            }
        } else if (!active.Value) {
            _gpButton.SetActive(false);
            _gpAchievementButton.SetActive(false);
        }
    }
}
