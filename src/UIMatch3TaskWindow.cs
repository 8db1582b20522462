/*
 * The pre-level window for a match-3 level lists the level's collect tasks, offers booster buttons
 * and starts the level. OpenWindow rebuilds the task rows for the safe level or the regular level,
 * resets the start guards, refreshes the boosters and then places itself with RefreshState.
 * StartLevel blocks input and runs a coroutine on GameController that starts match-3 loading and
 * closes the window through the base close, skipping the booster clearing and HUD restore in
 * CloseWindow. A booster click either toggles the selection or, when the count is zero, opens a
 * purchase popup.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using TMPro;
using Match3Engine;

public class UIMatch3TaskWindow : UIBaseWindow
{
    public TMP_Text LevelNum;
    public RectTransform LevelTasksContainer;
    public GameObject LevelTaskTemplate;
    public GameObject BlockInput;
    public RectTransform anchorCentre, anchorLineEvent;
    public Transform mainPivot;
    public List<UIPreLevelBoosterElement> boosterElements;

    [SerializeField] private GameObject _background;
    [SerializeField] private UIMultipliers multipliers; 
    
    /// <summary>
    /// LevelStartRoutine sets this flag so that CloseWindow keeps the selected boosters while the
    /// level loads. It is reset on every open.
    /// </summary>
    private bool _levelLoadingStarted;
    /// <summary>
    /// Guards StartLevel against repeated taps; only OpenWindow clears it.
    /// </summary>
    private bool _blockStart;

    private bool _isLineActive;

    /// <summary>
    /// Becomes true when a buy popup opens, and is cleared by a successful purchase, by closing the
    /// bank popup or by the next open.
    /// </summary>
    public bool IsBuyingBooster { get; private set; }

    public override void OpenWindow()
    {
        DebugHelper.Log("[UIMatch3TaskWindow.OpenWindow] start", DebugLogType.UI);
        BlockInput.SetActive(false);
        _blockStart = false;
        _levelLoadingStarted = false;
        int currentLevelNum;
        // Safe levels take their number from the safes controller, and all other levels take it
        // from the regular match-3 progress.
        if (LevelLoadController.Match2Type == Match2Type.Safe)
        {
            currentLevelNum = GameController.Instance.SafesController.CurrentLevelNum;
        }
        else
        {
            currentLevelNum = GameController.Instance.GetMatch3Level();
        }

        var tasks = LevelLoadController.GetLevelTasks(currentLevelNum);
        string title = string.Format(Language.Get("TasksForLevelWindow.TitleFmt", "Common"),
            LevelLoadController.GetCurrentLevelNum(currentLevelNum));

        LevelNum.text = title;
        // Unity's Destroy takes effect at the end of the frame, so the old rows are still children
        // while the new ones are added.
        foreach (Transform child in LevelTasksContainer)
            Destroy(child.gameObject);

        if (tasks != null)
        {
            // Each task value pairs an icon id (Key) with an amount to collect (Value); for
            // example, {7, 20} shows icon 7 with "20".
            foreach (KeyValuePair<string, KeyValuePair<int, int>> pair_task in tasks)
            {
                var taskObj = Instantiate(LevelTaskTemplate, LevelTasksContainer, false);
                var taskUIInfo = taskObj.GetComponent<UICollectTaskInfo>();

                DOTween.Restart(taskObj, "bounce");
                taskUIInfo.SetIcon(pair_task.Value.Key);
                taskUIInfo.SetData(pair_task.Value.Value.ToString(), pair_task.Value.Value);
            }
        }

        IsBuyingBooster = false;

        // Unlock state is initialized on every element before UpdateBoosters refreshes them, and
        // the unlock animations run only after both.
        foreach (var element in boosterElements)
        {
            element.InitBoosterUnlock();
        }
        UpdateBoosters();

        foreach (var boosterElement in boosterElements)
        {
            boosterElement.TryUnlockAnimation();
        }

        base.OpenWindow();
        DebugHelper.Log("[UIMatch3TaskWindow.OpenWindow] finish", DebugLogType.UI);

        RefreshState(false);
        multipliers.Init();
        CheckForFUE();
    }

    public override void CloseWindow()
    {
        BlockInput.SetActive(true);

        // When the window closes without a level load, the selected boosters are cleared.
        if (GameController.HasInstance && !_levelLoadingStarted)
        {
            GameController.Instance.ClearSelectedBoosters();
        }

        // The HUD comes back only when no scene load is queued and the game UI window exists.
        if (!SceneLoader.Instance.IsLoadingQueue && UIMainController.Instance.HasWindow(UIWindowType.GameUI.ToString()))
        {
            UIGameWindow uiPopupWindow = UIMainController.Instance.GetWindow<UIGameWindow>(UIWindowType.GameUI.ToString());
            if (uiPopupWindow != null)
            {
                uiPopupWindow.ShowHUD();
                uiPopupWindow.ShowBubbleElements(true);
            }
        }
        
        base.CloseWindow();
    }

    /// <summary>
    /// The line layout is used only when the LineEvent exists, has an available active part, is
    /// below MaxLevel and has not ended, and forseDisable is false. For example, CurrentLevel 5 of
    /// MaxLevel 5 gives the centred layout with the background. Without a GameController or the
    /// event, the previous _isLineActive value is kept.
    /// </summary>
    public override void RefreshState(bool forseDisable)
    {
        base.RefreshState(forseDisable);
        if (GameController.HasInstance)
        {
            if (GameController.Instance.EventController != null && GameController.Instance.EventController.GetByKey("LineEvent") != null)
            {
                LineEvent.LineEventItem eventReference = GameController.Instance.EventController.GetByKey("LineEvent") as LineEvent.LineEventItem;
                _isLineActive = eventReference && eventReference.GetActivePart() && eventReference.GetActivePart().IsAvailable && eventReference.CurrentLevel < eventReference.MaxLevel && !eventReference.IsEventEnd() && !forseDisable;
            }
        }

        mainPivot.position   = _isLineActive ? anchorLineEvent.position : anchorCentre.position;
        _background.SetActive(!_isLineActive);
    }

    public void StartLevel()
    {
        if (_blockStart)
            return;

        _blockStart = true;
        BlockInput.SetActive(true);

        // The coroutine runs on GameController, so it is tied to that object rather than to this
        // window.
        GameController.Instance.StartCoroutine(LevelStartRoutine());
    }

    private IEnumerator LevelStartRoutine()
    {
        _levelLoadingStarted = true;
        yield return new WaitForSeconds(0.15f);

        SceneLoader.Instance.ResetLoadingQueue();
        SceneLoader.Instance.TryStartMatch3();
        // Uses base.CloseWindow rather than this class's CloseWindow, so the chosen boosters
        // survive into the level and the HUD is not shown again.
        base.CloseWindow();
        UIMainController.Instance.ClearWindowsQueue();
    }

    public void BuyBoostA()
    {
        OnBoosterButtonClick(BoosterType.Bomb_line);
    }

    public void BuyBoostB()
    {
        OnBoosterButtonClick(BoosterType.Bomb_Cross);
    }

    public void BuyBoostC()
    {
        OnBoosterButtonClick(BoosterType.Tornado);
    }

    /// <summary>
    /// Locked boosters are ignored. With a count of zero, a buy popup opens with the booster's
    /// price; otherwise the click toggles the selection.
    /// </summary>
    public void OnBoosterButtonClick(BoosterType type)
    {
        if (!GameController.HasInstance) return;
        if (GameController.Instance.IsBoosterLocked(type)) return;

        if (GameController.Instance.GetBoosterCount(type) == 0)
        {
            IsBuyingBooster = true;
            UIMainController.Instance.GetWindow<UIBuyBoosterWindow>(UIPopupType.BuyBooster.ToString()).SetData(type, GameController.Instance.GetBoosterPrice(type))
                .OpenPopup(par=> ProcessBuyPopupCallback(type, par));
        }
        else
        {
            if (GameController.Instance.IsBoosterSelected(type))
                GameController.Instance.DeselectBooster(type);
            else
                GameController.Instance.SelectBooster(type);
                
            UpdateBoosters();
        }
    }

    public void OnLockedElementClick()
    {
        UIMainController.Instance.GetWindow<UILockedElementPopup>("LockedElementPopup").OpenWindow();
    }

    /// <summary>
    /// Only an accepted popup for one of the three boosters attempts the purchase. On success the
    /// booster is selected. On failure the source is recorded and the bank popup opens, and closing
    /// it clears IsBuyingBooster.
    /// </summary>
    private void ProcessBuyPopupCallback(BoosterType booster, PopupCallbackParameters par)
    {
        if (!GameController.HasInstance) return;

        if (par.CallbackType == PopupCallbackType.Accepted)
        {
            switch (booster)
            {
                case BoosterType.Bomb_line:
                case BoosterType.Bomb_Cross:
                case BoosterType.Tornado:
                    if (GameController.Instance.TryBuyBooster(booster))
                    {
                        IsBuyingBooster = false;
                        GameController.Instance.SelectBooster(booster);
                    }
                    else
                    {
                        IapController.Instance.TrackCurrentSource(IAPSource.PrelevelBooster, booster.ToString());
                        UIMainController.Instance.GetWindow<UIBankPopup>(UIPopupType.BankPopup.ToString()).OpenPopup(x => { IsBuyingBooster = false; });
                    }
                    break;
                default:
                    break;
            }
        }

        // The booster elements are refreshed for every popup result, including a declined one.
        UpdateBoosters();
    }

    private void UpdateBoosters()
    {
        if (!GameController.HasInstance) return;

        foreach (var element in boosterElements)
        {
            element.UpdateElement();
        }
    }

    /// <summary>
    /// When the settings report a booster unlocked at the current level and its tutorial key is
    /// scheduled, the schedule is cleared before the tutorial window opens, so the tutorial is
    /// shown once.
    /// </summary>
    private void CheckForFUE()
    {
        if (ResourceManager.GetGameSettings().IsNewBoosterUnlocked(GameController.Instance.GetMatch3Level(false, true), out BoosterType newBooster))
        {
            string FUEKey = GameController.Instance.FUE.GetUnlockBoosterFUEKey(newBooster);
            if (GameController.Instance.FUE.IsFUEScheduled(FUEKey))
            {
                GameController.Instance.FUE.ClearScheduledFUE(FUEKey);
                var FUEWindow = UIMainController.Instance.GetWindow<UIGameFUEWindow>(UIWindowType.GameFUE.ToString());
                FUEWindow.OpenWindow();
                FUEWindow.LoadFUE(FUEKey);
            }
        }
    }
}
