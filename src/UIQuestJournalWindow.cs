/*
 * Drives a tabbed journal window: one-time setup happens in CreateWindow, and each OpenWindow
 * refreshes quests, quest hints, the animal area, achievement counts and shop tab availability,
 * then selects the quests tab with a simulated click. While the window is open, OpenWindow has
 * called PauseMainCharacterAI(true) and closed the business cloud window; CloseWindow reverses
 * both and shows the game HUD again. Update runs a looping highlight on the achievements tab each
 * frame while HighlightAchievements is set. The Open*Tab methods let other code switch tabs, and
 * PlayFlyingGiftAnimation closes the window while a gift graphic tweens to the main notification
 * element.
 */
using Assets.Scripts.Core;
using Assets.Scripts.Quests;
using static Assets.Scripts.Utilities.Extensions;
using Business;
using DG.Tweening;
using System.Collections;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIQuestJournalWindow : UIBaseJournalWindow
{
    #region Private Fields

    public UIStoryPhotosContainer storyPhotosContainer;

    public UIJournalFriendsContainer journalFriendsContainer;

    public UIAnimalAreaContainer animalAreaContainer;

	public UIHistoricalPhotosContainer historicalPhotosContainer;

    /// <summary>
    /// Selected directly by OpenStoryPhotoTab; the quests tab below instead gets a simulated
    /// pointer click on every open.
    /// </summary>
    public Toggle _journalStoryPhotoTab;

    public Toggle _journalQuestsTab;

    /// <summary>
    /// These two pet toggles are only driven by SetFirstTogglesOn.
    /// </summary>
    [SerializeField] private Toggle _chickoPetsToggle;
    [SerializeField] private Toggle _horsePetsToggle;

    [SerializeField] private Toggle _journalHistoryPhotosTab;
    [SerializeField] private Toggle _journalFriendsTab;
    [SerializeField] private Toggle _journalAnimalAreaTab;
    [SerializeField] private Toggle _journalBusinessTab;
    [SerializeField] private Toggle _wardrobeTab;
    [SerializeField] private Toggle _achievementsTab;
    /// <summary>
    /// Faded in and out by _achievementHighlighting; its alpha is forced to 0 whenever highlighting
    /// is off.
    /// </summary>
    [SerializeField] private Image _achievementsTabHighlight;
    [SerializeField] private Toggle _petsTab;
    [SerializeField] private Toggle _shopTab;
    [SerializeField] private Toggle _chickoAccessoryTab;
    [SerializeField] private Toggle _horseAccessoryTab;
    [SerializeField] private Toggle _horseSkinsTab;
    [SerializeField] private Toggle _chickoFoodTab;
    [SerializeField] private Toggle _horseFoodTab;
    [SerializeField] private Toggle _horseSaddleTab;

    [SerializeField] private TMP_Text _completedAchievementsText;

    /// <summary>
    /// Moved out from under this window and flown to the notification panel by FlyingGiftRoutine.
    /// </summary>
    [SerializeField] private CanvasGroup _giftEffect;

    /// <summary>
    /// The fly set moves _giftEffect to the target; the arrive set is then applied to the target
    /// element itself.
    /// </summary>
    [SerializeField] private LocalTweenSet _giftEffectFlySet;
    [SerializeField] private LocalTweenSet _giftEffectArriveMailSet;

    public GameObject _horseItem;
    public GameObject _chickoItem;
    public TMP_Text levelMatch3TextElement;

    public GameObject InviteFriendElement;

    /// <summary>
    /// Initialized on open only when StorageController.enableAdsOnJournal is set.
    /// </summary>
    public AdsQuestInJournal AdsOnJournalElement;

    [SerializeField] private UICharacterCustomizationScreen _characterCustomizationScreen;
    [SerializeField] private UIFeedableCharacterCustomizationScreen[] _feedableCharactersCustomizationScreen;

    /// <summary>
    /// Built once in CreateWindow with auto-kill off, so Update can Play or Rewind the same
    /// sequence every frame without it being destroyed.
    /// </summary>
    private DG.Tweening.Sequence _achievementHighlighting;
    public Button PlayBlastLevel;
    public UICurrencyController[] currencyControllers;

    private static int _prevQuestsDifference = 0;

    #endregion

    #region Nonserialized Fields

    /// <summary>
    /// Read every frame by Update; the highlight only runs while this is true and the achievements
    /// tab is not selected.
    /// </summary>
    public bool HighlightAchievements { get; set; }

    public UIFeedableCharacterCustomizationScreen[] FeedableCharactersCustomizationScreen => _feedableCharactersCustomizationScreen;

    #endregion

    #region Unity events

    /// <summary>
    /// All one-time initialization goes here
    /// </summary>
    protected override void CreateWindow()
    {
        base.CreateWindow();

        // Every child journal receives this window once, at creation (base.CreateWindow has
        // already hidden the window, so inactive children are included).
        foreach (var item in gameObject.GetComponentsInChildren<UIQuestJournal>(true))
            item.Init(this);

        // Must run before UpdateContainer, which OpenWindow calls each time the window opens.
        animalAreaContainer.Init();

        // Update calls Play or Rewind on this sequence every frame, so it has to exist before the
        // first Update.
        _achievementHighlighting = CreateTabHighlighting(_achievementsTab.transform, _achievementsTabHighlight);
    }

    private void Start()
    {
        foreach (var itemController in currencyControllers)
        {
            // Each controller generates its currency before updating its items; this happens once,
            // at Start.
            itemController.GenerateCurrency();
            itemController.UpdateCurrencyItems();
        }
    }

    void Update()
    {
        TurnAchievementsHighlighting(HighlightAchievements && !_achievementsTab.isOn);
    }

    /// <summary>
    /// Open method
    /// </summary>
    public override void OpenWindow()
    {
        // Opening is ignored entirely while the scene loader queue is loading; not even
        // base.OpenWindow runs.
        if (SceneLoader.Instance.IsLoadingQueue)
            return;

        base.OpenWindow();

        UnlockInput();

        // Quests are refreshed before the two hint methods so those read the updated quest
        // elements.
        UpdateQuests();

        TryHintFirstQuestToComplete();

        // Runs after the first-quest hint, so a first quest with Id "Tourn_Leaderboard" that is
        // Available has its hint turned off by the first method and then back on here.
        TryHintTournamentQuestToComplete();

        UpdateAnimalArea();
        UpdateAchievements();

        // Closed while the journal is open; CloseWindow reopens it.
        if (UIBusinessCloudManager.Instance != null)
            UIBusinessCloudManager.Instance.CloseWindow();

        levelMatch3TextElement.text = GameController.Instance.GetMatch3Level(false, true).ToString();
        
        UpdateTabs();

        var pointerData = new PointerEventData(EventSystem.current);
        // Sends a pointer click to the quests tab as if the user tapped it, so the journal always
        // opens on that tab and its click handlers run.
        ExecuteEvents.Execute(_journalQuestsTab.gameObject, pointerData, ExecuteEvents.pointerClickHandler);

        GameController.Instance.PauseMainCharacterAI(true);

        if (StorageController.Instance.enableAdsOnJournal)
        {
            AdsOnJournalElement.Init(this);
        }

        // Re-enabled on every open, whatever state the button was left in.
        PlayBlastLevel.interactable = true;
    }

    /// <summary>
    /// Close method
    /// </summary>
    public override void CloseWindow()
    {
        // Close requests made before the window is completely open do nothing.
        if (!IsWindowCompletelyOpen())
            return;

        base.CloseWindow();

        // Each preloaded popup is closed together with the journal.
        foreach (var popup in popupsToPreload)
        {
            popup.CloseWindow();
        }

        if (UIMainController.Instance.HasWindow("GameUI"))
        {
            var gameUI = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
            if (gameUI != null)
                gameUI.ShowHUD();
        }

        if (UIBusinessCloudManager.Instance != null)
        {
            UIBusinessCloudManager.Instance.OpenWindow();
        }

        GameController.Instance.PauseMainCharacterAI(false);
    }

    public override void ReceiveUIEvents(UIEventsArgs args)
    {
        var eventType = args.eventType;
        // CharacterCustomizationUpdated goes to the main customization screen and every feedable
        // screen; CharacterFeedingUpdated goes only to the feedable screens; any other event type
        // is ignored.
        switch (eventType)
        {
            case UIEventType.CharacterCustomizationUpdated:
                _characterCustomizationScreen.OnReceiveUIEvents(args);
                foreach (var feedableScreen in _feedableCharactersCustomizationScreen)
                    feedableScreen.OnReceiveUIEvents(args);
                break;
            case UIEventType.CharacterFeedingUpdated:
                foreach (var feedableScreen in _feedableCharactersCustomizationScreen)
                    feedableScreen.OnReceiveUIEvents(args);
                break;
        }
    }

    #endregion

    #region Events

    public void StartBlastLevel()
    {
        // Calls base.CloseWindow directly, so this class's CloseWindow steps (popups, HUD,
        // business cloud, character AI, open check) are not run on this path.
        base.CloseWindow();

        if (UIMainController.Instance.HasWindow("GameUI"))
        {
            var gameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
            if (gameWindow != null)
                gameWindow.OnStartMatch3ButtonClick();
        }
    }

    public void OnLockedElementClick()
    {
        // Opens the locked-element popup with null data; the overload below passes a localization
        // key instead.
        UILockedElementPopup win = UIMainController.Instance.GetWindow<UILockedElementPopup>("LockedElementPopup");
        win.OpenWindow();
        win.SetData(null);
    }

    public void OnLockedElementClick(string localizationKey)
    {
        UILockedElementPopup win = UIMainController.Instance.GetWindow<UILockedElementPopup>("LockedElementPopup");
        win.OpenWindow();
        win.SetData(localizationKey);
    }

    /// <summary>
    /// Every Open*Tab method follows this pattern: a null tab does nothing; otherwise the whole
    /// group is cleared first, so passing false leaves no tab in the group selected.
    /// </summary>
    public void OpenHistoryPhotosTab(bool open)
    {
        if (_journalHistoryPhotosTab != null)
        {
            _journalHistoryPhotosTab.group.SetAllTogglesOff();
            _journalHistoryPhotosTab.isOn = open;
        }
    }

    public void OpenJournalFriendsTab(bool open)
    {
        if (_journalFriendsTab != null)
        {
            _journalFriendsTab.group.SetAllTogglesOff();
            _journalFriendsTab.isOn = open;
        }
    }

    public void OpenStoryPhotoTab(bool open)
    {
        if (_journalStoryPhotoTab != null)
        {
            _journalStoryPhotoTab.group.SetAllTogglesOff();
            _journalStoryPhotoTab.isOn = open;
        }
    }

    public void OpenAnimalAreaTab(bool open)
    {
        if (_journalAnimalAreaTab != null)
        {
            _journalAnimalAreaTab.group.SetAllTogglesOff();
            _journalAnimalAreaTab.isOn = open;
        }
    }

    public void OpenBusinessTab(bool open)
    {
        if (_journalBusinessTab != null)
        {
            _journalBusinessTab.group.SetAllTogglesOff();
            _journalBusinessTab.isOn = open;
        }
    }

    /// <summary>
    /// Selecting this tab also stops the highlight, because Update checks _achievementsTab.isOn.
    /// </summary>
    public void OpenAchievementsTab(bool open)
    {
        if (_achievementsTab != null)
        {
            _achievementsTab.group.SetAllTogglesOff();
            _achievementsTab.isOn = open;
        }
    }

    public void OpenWardrobeTab(bool open)
    {
        if (_wardrobeTab != null)
        {
            _wardrobeTab.group.SetAllTogglesOff();
            _wardrobeTab.isOn = open;
        }
    }

    public void OpenShopDecorTab(bool open)
    {
        if (_shopTab != null)
        {
            _shopTab.group.SetAllTogglesOff();
            _shopTab.isOn = open;
        }
    }

    public void OpenShopPetsTab(bool open)
    {
        if (_petsTab != null)
        {
            _petsTab.group.SetAllTogglesOff();
            _petsTab.isOn = open;
        }
    }

    public void OpenChickoAccessoryTab(bool open)
    {
        if (_chickoAccessoryTab != null)
        {
            _chickoAccessoryTab.group.SetAllTogglesOff();
            _chickoAccessoryTab.isOn = open;
        }
    }

    public void OpenHorseSaddleTab(bool open)
    {
        if (_horseSaddleTab != null)
        {
            _horseSaddleTab.group.SetAllTogglesOff();
            _horseSaddleTab.isOn = open;
        }
    }

    public void OpenChickoFoodTab(bool open)
    {
        if (_chickoFoodTab != null)
        {
            _chickoFoodTab.group.SetAllTogglesOff();
            _chickoFoodTab.isOn = open;
        }
    }

    public void OpenHorseFoodTab(bool open)
    {
        if (_horseFoodTab != null)
        {
            _horseFoodTab.group.SetAllTogglesOff();
            _horseFoodTab.isOn = open;
        }
    }

    /// <summary>
    /// Clears each toggle's group before turning that toggle on; if both toggles share one group,
    /// only the chicko toggle stays on.
    /// </summary>
    public void SetFirstTogglesOn()
    {
        _horsePetsToggle.group.SetAllTogglesOff();
        _horsePetsToggle.isOn = true;
        _chickoPetsToggle.group.SetAllTogglesOff();
        _chickoPetsToggle.isOn = true;
    }

    public void PlayFlyingGiftAnimation(Transform from)
    {
        // Runs as a coroutine; the routine has no yield before starting the tween, so everything
        // up to the tween happens inside this call.
        StartCoroutine(FlyingGiftRoutine(from));
    }

    private IEnumerator FlyingGiftRoutine(Transform from)
    {
        // Relies on the GameUI window being present; no HasWindow check is made here.
        var elements = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").notificationsPanel;
        var targetElement = elements.GetMainElement();

        // With no target element, nothing is shown and the window stays open.
        if (targetElement == null)
            yield break;

        var giftRect = _giftEffect.GetComponent<RectTransform>();
        // Resets the gift to its start position, then reparents it to UIMainController while
        // keeping its world position, so it is no longer under this window when CloseWindow runs.
        giftRect.anchoredPosition = Vector2.zero;
        _giftEffect.transform.SetParent(UIMainController.Instance.transform, true); 

        CloseWindow();

        _giftEffect.gameObject.SetActive(true);

        // The fly tween moves the gift to the target's world position using its CanvasGroup; the
        // completion callback plays the arrive effect on the target, resets the gift position,
        // plays the QuestDone sound and sets Achievements.blockGetReward to false.
        _giftEffectFlySet.Apply(
            _giftEffect.transform,
            new LocalTweenSet.Args()
            {
                CanvasGroup = _giftEffect,
                TargetPos = targetElement.transform.position
            })
            .OnComplete(() =>
            {
                _giftEffectArriveMailSet.Apply(targetElement.transform, null);

                giftRect.anchoredPosition = Vector2.zero;
                MonoSingleton<AudioManager>.Instance.PlayDefaultUISound(AudioClipType.QuestDone);

                Achievements.blockGetReward = false;
            });
    }

    #endregion

    #region Methods

    private void TurnAchievementsHighlighting(bool active)
    {
        // Rewind returns the sequence to its start; the alpha is also set to 0 explicitly so the
        // highlight is fully hidden.
        if (active)
            _achievementHighlighting.Play();
        else
            _achievementHighlighting.Rewind();

        if (!active)
            _achievementsTabHighlight.color = _achievementsTabHighlight.color.SetAlpha(0f);
    }

    private DG.Tweening.Sequence CreateTabHighlighting(Transform t, Image highlightImage)
    {
        // The sequence waits 0.25 s (prepended interval), then fades alpha from 0 to 0.35 over 0.3
        // s; the infinite yoyo loop replays it forward and backward, giving a repeating pulse.
        var seq = DOTween.Sequence();

        highlightImage.color = highlightImage.color.SetAlpha(0f);
        var highlightImageTween = highlightImage.DOFade(0.35f, 0.3f);

        seq.Join(highlightImageTween);
        seq.PrependInterval(0.25f);

        seq.SetLoops(-1, LoopType.Yoyo);
        seq.SetAutoKill(false);

        return seq;
    }

    private void UpdateTabs()
    {
        // Tab availability is read from ShopController on every open; the three horse tabs share
        // isAvailableHorseTab, and _horseItem is shown or hidden by isAvailableHorseFeed.
        _wardrobeTab.interactable = Shop.ShopController.Instance.isAvailableWardobeTab;
        _petsTab.interactable = Shop.ShopController.Instance.isAvailableChickoTab;
        _shopTab.interactable = Shop.ShopController.Instance.isAvailableDecorTab;

        _horseAccessoryTab.interactable = Shop.ShopController.Instance.isAvailableHorseTab;
        _horseSaddleTab.interactable = Shop.ShopController.Instance.isAvailableHorseTab;
        _horseSkinsTab.interactable = Shop.ShopController.Instance.isAvailableHorseTab;
        _chickoFoodTab.interactable = Shop.ShopController.Instance.isAvailableChickoFeed;
        _horseItem.SetActive(Shop.ShopController.Instance.isAvailableHorseFeed);
    }

    private void UpdateQuests()
    {
        // Quests are refreshed only when the animal area has no current key.
        if (string.IsNullOrEmpty(animalAreaContainer.currentKey))
            questJournal.UpdateQuests();
    }

    private void TryHintFirstQuestToComplete()
    {
        // First-quest hints apply only below Constants.HINT_QUETS_LEVEL_LIMIT; at or above it, the
        // hint state is left untouched.
        if (GameController.Instance.GetMatch3Level(false, true) >= Constants.HINT_QUETS_LEVEL_LIMIT)
            return;

        // Takes the first active UIQuestElement in hierarchy order under the quest list root.
        UIQuestElement firstQuestElement = questJournal.questsContainer.elementsRoot.GetComponentInChildren<UIQuestElement>();
        if (firstQuestElement != null && firstQuestElement.Quest != null)
        {
            if (firstQuestElement.Quest.Status == Quest.State.Available && firstQuestElement.completeButtonHint != null)
            {
                // The hint for this tutorial quest is always forced off.
                if (firstQuestElement.Quest.Id == "L1Q1FixTheBridge_Tut")
                {
					firstQuestElement.completeButtonHint.SetActive(false);
					return;
                }

                // Example: with PriceStars 5, having 5 stars shows the hint and having 4 hides it;
                // a "Tourn_Leaderboard" quest is left off here.
                var isHintActive = firstQuestElement.Quest.PriceStars <= GameController.Instance.GetCurrency(SoftCurrencyType.Stars);
                firstQuestElement.completeButtonHint.SetActive(isHintActive && firstQuestElement.Quest.Id != "Tourn_Leaderboard");
            }
            else if (firstQuestElement.completeButtonHint != null && firstQuestElement.completeButtonHint.activeSelf)
                firstQuestElement.completeButtonHint.SetActive(false);
        }
    }

    private void TryHintTournamentQuestToComplete()
    {
        // Only active elements are searched; every Available "Tourn_Leaderboard" element with a
        // hint object gets its hint turned on.
        UIQuestElement[] QuestElements = questJournal.questsContainer.elementsRoot.GetComponentsInChildren<UIQuestElement>();
        foreach (UIQuestElement questElement in QuestElements)
        {
            if (questElement != null && questElement.Quest != null && questElement.Quest.Status == Quest.State.Available && questElement.completeButtonHint != null && questElement.Quest.Id == "Tourn_Leaderboard")
            {
                questElement.completeButtonHint.SetActive(true);
            }
        }
    }

    private void UpdateAnimalArea()
    {
        animalAreaContainer.UpdateContainer();
    }

    private void UpdateInviteFriendElement()
    {
        int nowLocation = Assets.Scripts.Quests.QuestSystem.Instance.GetCurrentChapter().LocationIndex;
        // Applies only at location index 1; at other locations the element keeps its current
        // state.
        if (nowLocation == 1)
        {
            var completedQuestsCount = Assets.Scripts.Quests.QuestSystem.Instance.GetCurrentChapter().GetCurrentDay().GetCompletedQuests();
            // Hidden below 3 completed quests for the current day, and shown from 3 upward.
            if (completedQuestsCount.Count < 3)
            {
                InviteFriendElement.SetActive(false);
            }
            else
            {
                InviteFriendElement.SetActive(true);
            }
        }
    }

    public void UpdateAchievements()
    {
        var formatString = Language.Get("Journal.CompletedAchievements", "Common");
        // The localized format receives the completed count as {0} and the total as {1}, for
        // example 3 and 10.
        _completedAchievementsText.text = string.Format(formatString, Achievements.GetCompletedAchievementsCount(),  Achievements.GetAchievementsCount());
    }
    #endregion
}
