/*
 * Drives the in-game match-3 HUD: the hearts and currency readouts, the level progress panel, the
 * booster buttons, the gun bar and the timed task-panel intro. Most members are static and reach
 * the scene object through the singleton Instance. Start subscribes to GameController heart and
 * currency events and to SessionAssistant's move counter, and OnDestroy removes those handlers.
 * DisableButtons and EnableButtons bracket stretches where input is locked; a lock taken with
 * fromFUE can only be released by an EnableButtons call that also passes fromFUE. ShowTaskPanel
 * starts an Invoke chain that hides the HUD, shows the task window, then brings back the field and
 * HUD.
 */
using System;
using DG.Tweening;
using EventBus;
using Match3Engine;
using TMPro;
using Object = UnityEngine.Object;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class HUDController : MonoSingleton<HUDController>
{
	[SerializeField] public UISimpleWindow BlastGameWindow;

	public UICurrencyController currencyController;

	public UIMatch3SettingsPanel settingsPanel;
	
	[SerializeField]
	public Renderer[] CharacterRenderers;

	public TMP_Text heartsCountTextElement;
	public TMP_Text heartsFullTextElement;
	public TMP_Text heartsTimerTextElement;
	public GameObject heartsInfinitySign;
	public GameObject ExplosionChainPopup;

	public UIUpdater timerUpdater;

	public GameObject HeartsPanel;
	public GameObject HorseshoePanel;

	public UITweenMoveAnimation ProgressPanelTrans;
	public UITweenMoveAnimation SettingsPanelTrans;
	public UITweenMoveAnimation UserPanelTrans;
	public UITweenMoveAnimation BoosterPanelTrans;

	public UILevelProgressPanel ProgressPanel;
	public UIEnergyBarBoosterElement EnergyBar;

	public Toggle PauseButton;
	public Button QuitButton;
	public UIBoosterElementBase[] PanelBoosters;
	public Button[] PanelBoostersLock;

	public UIBoosterElementBase[] SeparateBoosters;

    public Canvas taskCanvas;
    public Transform taskPanelAnchor;

    public UIMoleAnimation MoleAnimation;

	public UIBlackImage BlackCarpet;

    public Transform GunEnergyBar;
	public Transform gunBarrel;

	/// <summary>
	/// Static copies of the last values passed to SetLevelNum, SetMovesCount and SetTimeLeft, kept
	/// even when no HUD exists; GetMovesCount reads moves from here, not from SessionAssistant.
	/// </summary>
	protected static int level;
	protected static int moves;
	protected static float timeLeft;

	/// <summary>
	/// Gate for ShowBoosterButtonPanel, SelectBooster and SetBoostersInteractability. It starts
	/// false, and both ShowHUD and HideHUD set it true, so booster calls made before either has run
	/// do nothing.
	/// </summary>
	private bool canShowBoosterButton = false;

	/// <summary>
	/// Set when DisableButtons runs with fromFUE; while it is set, EnableButtons ignores every call
	/// that does not also pass fromFUE.
	/// </summary>
	private bool _buttonsBlockedByFUE = false;

	/// <summary>
	/// Set true by every DisableButtons call that finds an instance, whatever fromFUE is, and
	/// cleared by EnableButtons; resetBoosterButtons does nothing while it is true during a
	/// tutorial try.
	/// </summary>
	private static bool isFue;
	
	/// <summary>
	/// Tracks whether the gun parts sit at their shown position. ShowGun and HideGun move them by
	/// GUN_HIDE_OFFSET local units and return early when the state already matches, so repeated
	/// calls never add up offsets.
	/// </summary>
	private bool _gunShown = true;
	private const float GUN_HIDE_OFFSET = 1000f;

	/// <summary>
	/// Threshold for pulsing the first panel booster: it highlights when remaining moves are at
	/// most this value and not zero. With 5, counts 1 to 5 highlight, while 6 and 0 do not.
	/// </summary>
	[SerializeField] public int MaxMovesForBoosterHighlight;

	private const string ANIM_PARAM_BOOSTER_HIGHLIGHT = "Highlight";
	
	/// <summary>
	/// The settings panel and mole are set up first; when GameController is absent the method stops
	/// before subscribing, so hearts and currency labels are never filled in that case.
	/// </summary>
	private void Start()
	{
		settingsPanel = GetComponentInChildren<UIMatch3SettingsPanel>();
		HUDController.Instance.MoleAnimation.Hide();

		if (!GameController.HasInstance)
			return;
		
		GameController.Instance.HeartsChanged += OnHeartsChanged;
		GameController.Instance.CoinsChanged += OnCoinsChanged;
		GameController.Instance.StarsChanged += OnStarsChanged;

		SessionAssistant.OnMovesCountWasChanged += OnMovesCountChanged;

		currencyController.GenerateCurrency();
		UpdateHeartsCount();

		// Pushes each generated currency's current value through OnCurrencyChanged with Old equal
		// to New, so each label shows a value before the first change event arrives.
		foreach(var item in currencyController.items)
		{
			SoftCurrencyType type = item.Value.type;
			ValueChangedArgs<int> args = new ValueChangedArgs<int>();
			args.Old = GameController.Instance.GetCurrency(type);
			args.New = GameController.Instance.GetCurrency(type);

			OnCurrencyChanged(args, type);
		}
	}

	/// <summary>
	/// GameController handlers are removed only if it still exists; the SessionAssistant event is
	/// reached through the type, so its handler is removed whatever else is present.
	/// </summary>
	protected override void OnDestroy()
	{
        base.OnDestroy();

		if (GameController.HasInstance)
		{
			GameController.Instance.HeartsChanged -= OnHeartsChanged;
			GameController.Instance.CoinsChanged -= OnCoinsChanged;
			GameController.Instance.StarsChanged -= OnStarsChanged;
		}

		SessionAssistant.OnMovesCountWasChanged -= OnMovesCountChanged;
	}

	private void OnMovesCountChanged()
	{
		RefreshBoosterHighlighting();
	}

	/// <summary>
	/// Only PanelBoosters[0] is driven here, so the array needs at least one entry with an
	/// animator. Zero moves is excluded, turning the highlight off once moves run out.
	/// </summary>
	private void RefreshBoosterHighlighting()
	{
		bool enableHighlighting = SessionAssistant.MovesCount <= MaxMovesForBoosterHighlight &&
		                           SessionAssistant.MovesCount != 0;
		PanelBoosters[0].animator.SetBool(ANIM_PARAM_BOOSTER_HIGHLIGHT, enableHighlighting);
	}
	
	private void OnHeartsChanged(ValueChangedArgs<int> args)
	{
		UpdateHeartsCount();
	}

	/// <summary>
	/// Writes only the new value; Old is not read.
	/// </summary>
	private void OnCurrencyChanged(ValueChangedArgs<int> args, SoftCurrencyType type)
	{
		currencyController.GetCurrencyItem(type).SetText(args.New.ToString());
	}

	private void OnCoinsChanged(ValueChangedArgs<int> args)
	{
		currencyController.GetCurrencyItem(SoftCurrencyType.Coins).SetText(args.New.ToString());
	}

	private void OnStarsChanged(ValueChangedArgs<int> args)
	{
		currencyController.GetCurrencyItem(SoftCurrencyType.Stars).SetText(args.New.ToString());
	}

	/// <summary>
	/// The count text is written once, and skipped while unlimited lives are active because the
	/// infinity sign replaces it. timerUpdater then gets the callback below and 1f, and the
	/// callback refreshes the infinity toggle and the timer label.
	/// </summary>
	private void UpdateHeartsCount()
	{
		if(!GameController.Instance.IsUnlimitedLivesActive)
			heartsCountTextElement.text = GameController.Instance.GetHearts().ToString();

		timerUpdater.StartUpdater(() =>
		{
            UpdateInfinityLives();

			// At the heart cap without unlimited lives the timer is blanked and the full text
			// shows; with unlimited lives it counts down the unlimited period instead. Below the
			// cap it shows the recovery countdown.
			if (GameController.Instance.IsHeartsLimitReached())
			{
				if (!GameController.Instance.IsUnlimitedLivesActive)
				{
					heartsTimerTextElement.text = string.Empty;
					heartsFullTextElement.gameObject.SetActive(true);
				}
				else
				{
					heartsFullTextElement.gameObject.SetActive(false);
					heartsTimerTextElement.text = GetHeartRecoveryTimeLeftString();
				}
			}
			else
			{
				heartsFullTextElement.gameObject.SetActive(false);
				heartsTimerTextElement.text = GetHeartRecoveryTimeLeftString();
			}
		}, 1f);
	}

	/// <summary>
	/// Swaps the count text for the infinity sign while unlimited lives are active and back
	/// otherwise. Each SetActive is guarded by activeSelf, so the repeated callback only touches
	/// objects whose state differs.
	/// </summary>
	private void UpdateInfinityLives()
	{
		if (GameController.Instance.IsUnlimitedLivesActive)
		{
			if (heartsCountTextElement.gameObject.activeSelf)
			{
				heartsCountTextElement.gameObject.SetActive(false);
			}

			if (!heartsInfinitySign.activeSelf)
			{
				heartsInfinitySign.SetActive(true);
			}
		}
		else
		{
			if (!heartsCountTextElement.gameObject.activeSelf)
			{
				heartsCountTextElement.gameObject.SetActive(true);
			}

			if (heartsInfinitySign.activeSelf)
			{
				heartsInfinitySign.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Seconds come from the unlimited-lives timer when that is active, otherwise from heart
	/// recovery.
	/// </summary>
	private string GetHeartRecoveryTimeLeftString()
	{
		int heartRecovery = GameController.Instance.GetHeartRecoveryTimeLeft();
		if (GameController.Instance.IsUnlimitedLivesActive)
		{
			heartRecovery = GameController.Instance.UnlimitedLivesTimeLeft;
		}
			
		TimeSpan span = new TimeSpan(0, 0, heartRecovery);
		// Hours come from Math.Floor of TotalHours, so spans over a day keep counting hours: 3725
		// s gives 01:02:05, 90000 s gives 25:00:00, and 125 s drops the hour field to give 02:05.
		int hour = (int)Math.Floor(span.TotalHours);

		if (hour > 0)
		{
			return String.Format("{0:00}:{1:00}:{2:00}", hour, span.Minutes, span.Seconds);
		}
		
		return String.Format("{0:00}:{1:00}", span.Minutes, span.Seconds);
	}

	/// <summary>
	/// Pause and quit go off, with the pause toggle also forced off, and the lock buttons are
	/// disabled. Boosters are switched off through SetBoostersInteractability, which does nothing
	/// until canShowBoosterButton is set and leaves boosterException as it is.
	/// </summary>
	public static void DisableButtons(bool disableBoosters = true, bool fromFUE = false, BoosterType? boosterException = null)
	{
		if (HUDController.HasInstance)
		{
			HUDController.Instance.PauseButton.enabled = false;
			HUDController.Instance.PauseButton.isOn = false;
			HUDController.Instance.PauseButton.interactable = false;
			HUDController.Instance.QuitButton.interactable = false;
			
			if (disableBoosters)
			{
				SetBoostersInteractability(false, boosterException);
			}

			if (fromFUE)
			{
				HUDController.Instance._buttonsBlockedByFUE = true;
			}

			HUDController.Instance.DisableButtonsLock(false);
			isFue = true;
		}
	}

	public static void EnableButtons(bool fromFUE = false, bool setting = false)
	{
		if (HUDController.HasInstance)
		{
			// A lock taken with fromFUE blocks every ordinary enable call; only a call that also
			// passes fromFUE clears it and carries on.
			if (!fromFUE && HUDController.Instance._buttonsBlockedByFUE)
			{
				return;
			}

			if (fromFUE && HUDController.Instance._buttonsBlockedByFUE)
			{
				HUDController.Instance._buttonsBlockedByFUE = false;
			}
			
			// In main levels pause and quit come back only when the level is not 1 and
			// setting is false. Every other level type always gets them back.
			if (LevelLoadController.CurrentLevel != 1 && !setting && LevelLoadController.Match2Type == Match2Type.Default ||
			    LevelLoadController.Match2Type != Match2Type.Default)
			{
				HUDController.Instance.PauseButton.enabled = true;
				HUDController.Instance.PauseButton.isOn = false;
				HUDController.Instance.PauseButton.interactable = true;
				HUDController.Instance.QuitButton.interactable = true;
			}
			
			// Boosters come back from GameController lock and selection state rather than all at
			// once. The move-based highlight is then re-evaluated and the lock buttons are enabled
			// again.
			ResetBoosterButtons();
			HUDController.Instance.RefreshBoosterHighlighting();
			HUDController.Instance.DisableButtonsLock(true);
			isFue = false;
		}
	}

	/// <summary>
	/// Sets each lock button's enabled flag to isActiv; DisableButtons passes false and
	/// EnableButtons passes true.
	/// </summary>
	public void DisableButtonsLock(bool isActiv = false)
	{
		foreach (Button lockButton in PanelBoostersLock)
		{
			lockButton.enabled = isActiv;
		}
	}

	/// <summary>
	/// Stops coroutines on the HUD object and zeroes the energy bar. It then writes 0 level and 0
	/// moves straight to the panel and slides the gun back in if it was hidden. The static level
	/// and moves caches keep their old values because the panel is called directly.
	/// </summary>
	public static void ResetToInitialState()
	{
		if (HUDController.Instance != null)
		{
			HUDController.Instance.StopAllCoroutines();

			ResetCannonEnergy();
			HUDController.Instance.ProgressPanel.SetLevelNum(0);
			HUDController.Instance.ProgressPanel.SetMovesCount(0);
			HUDController.Instance.ProgressPanel.SetGoalsText("BlastGameUI.Goals");
			ShowGun();
			HUDController.Instance.ProgressPanel.ResetAll();
		}
	}

	public static void ResetCannonEnergy()
	{
		if (HUDController.Instance != null)
		{
			HUDController.Instance.EnergyBar.Value = 0f;
		}
	}

	public static void ResetProgress()
	{
		if (HUDController.Instance != null)
		{
			HUDController.Instance.ProgressPanel.ResetAll();
		}
	}

	/// <summary>
	/// Returns the last SetMovesCount value, which can differ from SessionAssistant.MovesCount
	/// after SubMoves or AddMoves.
	/// </summary>
	public static int GetMovesCount()
	{
		return moves;
	}

	/// <summary>
	/// These getters return null when there is no HUD instance, so callers must check.
	/// </summary>
	public static UIEnergyBarBoosterElement GetEnergyBar()
	{
		if (HUDController.Instance != null)
		{
			return HUDController.Instance.EnergyBar;
		}

		return null;
	}

	public static UILevelProgressPanel GetProgressPanel()
	{
		if (HUDController.Instance != null)
		{
			return HUDController.Instance.ProgressPanel;
		}

		return null;
	}

	public static UIBoosterElementBase[] GetPanelBoosters()
	{
		if (HUDController.Instance != null)
		{
			return HUDController.Instance.PanelBoosters;
		}

		return null;
	}

	/// <summary>
	/// The value is cached statically before the instance check so it survives with no HUD;
	/// SetMovesCount and SetTimeLeft follow the same order.
	/// </summary>
	public static void SetLevelNum(int levelNum)
	{
		level = levelNum;
		if (HUDController.Instance != null)
		{
			HUDController.Instance.ProgressPanel.SetLevelNum(levelNum);
		}
	}

	public static void SetMovesCount(int count)
	{
		moves = count;
		if (HUDController.Instance != null)
		{
			HUDController.Instance.ProgressPanel.SetMovesCount(count);
		}
	}

	public static void SetTimeLeft(float time)
	{
		timeLeft = time;
		if (HUDController.Instance != null)
		{
			HUDController.Instance.ProgressPanel.SetTimeLeft(timeLeft);
		}
	}

	/// <summary>
	/// Unlike the setters above, the mode is not cached, so a call made with no HUD is lost.
	/// </summary>
	public static void SetTimeLimitMode(bool enabled)
	{
		if (HUDController.Instance != null)
		{
			HUDController.Instance.ProgressPanel.SetTimeLimitMode(enabled);
		}
	}

	/// <summary>
	/// Adds a slot for chipId that starts at 0 collected toward needChips; the overload below
	/// passes only the starting count of 0.
	/// </summary>
	public static void AddSlotToCollectPanel(int chipId, int needChips)
	{
		if (HUDController.Instance != null)
		{
			var slot = HUDController.Instance.ProgressPanel.AddSlot(chipId);
			slot.SetData(0, needChips);
		}
	}

	public static void AddSlotToCollectPanel(int chipId)
	{
		if (HUDController.Instance != null)
		{
			var slot = HUDController.Instance.ProgressPanel.AddSlot(chipId);
			slot.SetData(0);
		}
	}

	/// <summary>
	/// Null both when there is no HUD and when the panel has no slot with this id.
	/// </summary>
	public static Vector3? GetCollectPanelSlotPos(int id)
	{
		if (HUDController.Instance != null)
		{
			var slot = HUDController.Instance.ProgressPanel.GetSlot(id);
			if (slot != null)
			{
				return slot.GetPos();
			}
		}

		return null;
	}

	public static UICollectTaskInfo GetCollectPanelSlot(int id)
	{
		if (HUDController.Instance != null)
		{
			return HUDController.Instance.ProgressPanel.GetSlot(id);
		}

		return null;
	}

	/// <summary>
	/// The slot for id must already exist, since the result of GetSlot is used without a check; the
	/// overload below has the same requirement.
	/// </summary>
	public static void SetCollectPanelSlotData(int id, int count, int need)
	{
		if (HUDController.Instance != null)
		{
			var slot = HUDController.Instance.ProgressPanel.GetSlot(id);
			slot.SetData(count, need);
		}
	}

	public static void SetCollectPanelSlotData(int id, int count)
	{
		if (HUDController.Instance != null)
		{
			var slot = HUDController.Instance.ProgressPanel.GetSlot(id);
			slot.SetData(count);
		}
	}


	/// <summary>
	/// Shows the black overlay once and drops the task canvas to sort order 4, then tints the
	/// sprites of each cached Water item dark gray. UnblurSlots undoes both, restoring order 250
	/// and white. Both need a HUD instance and FieldAssistant.main.
	/// </summary>
	public static void BlurSlots()
	{
		if (!HUDController.Instance.BlackCarpet.IsShow())
		{
			HUDController.Instance.BlackCarpet.Show();
			HUDController.Instance.taskCanvas.sortingOrder = 4;
        }

		// The tint runs on every call even when the overlay was already up, so repeated calls just
		// reapply the same color.
		if (Match3Engine.FieldAssistant.main.HasCachedItems(typeof(Match3Engine.Water)))
		{
			Color grayColor = new Color(0.3f, 0.3f, 0.3f, 1f);
			foreach (MonoBehaviour item in Match3Engine.FieldAssistant.main.GetCachedItems(typeof(Match3Engine.Water)))
			{
				UnityEngine.SpriteRenderer[] sprites = item.GetComponentsInChildren<UnityEngine.SpriteRenderer>();
				foreach (UnityEngine.SpriteRenderer sprite in sprites)
				{
					sprite.color = grayColor;
				}
			}
		}
	}

	public static void UnblurSlots()
	{
		if (HUDController.Instance.BlackCarpet.IsShow())
		{
			HUDController.Instance.taskCanvas.sortingOrder = 250;
			HUDController.Instance.BlackCarpet.Hide();
        }

		if (Match3Engine.FieldAssistant.main.HasCachedItems(typeof(Match3Engine.Water)))
		{
			foreach (MonoBehaviour item in Match3Engine.FieldAssistant.main.GetCachedItems(typeof(Match3Engine.Water)))
			{
				UnityEngine.SpriteRenderer[] sprites = item.GetComponentsInChildren<UnityEngine.SpriteRenderer>();
				foreach (UnityEngine.SpriteRenderer sprite in sprites)
				{
					sprite.color = Color.white;
				}
			}
		}
	}

	/// <summary>
	/// Spawns a new popup under the main windows root on each call and passes it the chain length
	/// and a screen position.
	/// </summary>
	public static void ShowExplosionChainPopup(Vector3 pos, int length)
	{
		if (HUDController.Instance != null)
		{
			GameObject gameObj = Object.Instantiate(HUDController.Instance.ExplosionChainPopup, UIMainController.Instance.windowsRoot, false);

			UIExplosionChainPopupTween popup = gameObj.GetComponent<UIExplosionChainPopupTween>();

			// z is zeroed before the field camera converts the world position to screen space.
			pos.z = 0;
			pos = Match3Engine.FieldCamera.WorldToScreenPoint(pos);

			popup.pos = pos;
			popup.length = length;

			popup.ShowElement();
		}


	}

	/// <summary>
	/// Window held between the delayed steps of the task-panel sequence; mHideTaskPanel clears it,
	/// and the bool checks on this Unity object also treat a destroyed window as absent.
	/// </summary>
	private static UITaskPanelWindow _taskPanelWindow;

	/// <summary>
	/// Hides the HUD and fills the window with the level's tasks at once, opens it after 3 s, and
	/// mShowTaskPanel schedules the hide 4 s after that, so the field returns at about 7 s. Invoke
	/// finds these steps by method name, so renaming mShowTaskPanel or mHideTaskPanel breaks the
	/// chain without a compile error.
	/// </summary>
	public static void ShowTaskPanel(int levelNum, float delay)
	{
		_taskPanelWindow = UIMainController.Instance.GetWindow<UITaskPanelWindow>("TaskPanel");

		HideHUD();

		_taskPanelWindow.SetData(LevelLoadController.GetLevelTasks(levelNum, String.Empty));

		HUDController.Instance.Invoke("mShowTaskPanel", 3);
	}

	private void mShowTaskPanel()
	{
		if (_taskPanelWindow)
		{
			_taskPanelWindow.OpenWindow();
			_taskPanelWindow.GetComponent<UITweenMoveAnimation>().ShowElement();
			HUDController.Instance.Invoke("mHideTaskPanel", 4);
		}
	}

	/// <summary>
	/// Runs the hide step at once. Called before the 3 s open, it clears the window so the pending
	/// mShowTaskPanel does nothing; a later scheduled mHideTaskPanel still runs mShowField again.
	/// </summary>
	public static void HideTaskPanel()
	{
		HUDController.Instance.mHideTaskPanel();
	}

	private void mHideTaskPanel()
	{
		mShowField();

		if (_taskPanelWindow)
		{
			_taskPanelWindow.GetComponent<UITweenMoveAnimation>().HideElement();
			// Closing is delayed 2 s, leaving time for the slide-out tween, while the reference is
			// dropped at once.
			_taskPanelWindow.Invoke("CloseWindow", 2f);
			_taskPanelWindow = null;
		}
	}

	public static void ShowField(float delay = 0)
	{
		HUDController.Instance.Invoke("mShowField", delay);
	}

	/// <summary>
	/// The HUD is restored before the field camera is asked to show the field.
	/// </summary>
	private void mShowField()
	{
		ShowHUD();
		FieldCamera.Instance.ShowField();
	}

	public static void ShowInventory(bool showHearts = false)
	{
		HUDController.Instance.HeartsPanel.SetActive(true);
		HUDController.Instance.UserPanelTrans.ShowElement();
	}

	/// <summary>
	/// Slides only the user panel out; HeartsPanel stays active.
	/// </summary>
	public static void HideInventory()
	{
		if (HUDController.Instance != null)
		{
			HUDController.Instance.UserPanelTrans.HideElement();
		}
	}

	/// <summary>
	/// Each Alice call fetches the window by name from UIMainController on each use instead of
	/// keeping a reference.
	/// </summary>
	public static void ShowAlice(bool happy, string trigger = null)
	{
		var window = UIMainController.Instance.GetWindow<UIMatch3AliceWindow>("Match3Alice");
		window.ShowAlice(happy, trigger);
	}

	public static void HideAlice(bool happy)
	{
		var window = UIMainController.Instance.GetWindow<UIMatch3AliceWindow>("Match3Alice");
		window.HideAlice(happy);
	}

	/// <summary>
    /// Скрывает окно алисы при закрытии уровня
    /// </summary>
	public static void HideAlice()
	{
		var window = UIMainController.Instance.GetWindow<UIMatch3AliceWindow>("Match3Alice");
		window.CloseWindow();
	}

	public static void ShowMole()
	{
		HUDController.Instance.MoleAnimation.Show();
	}

	public static void HideMole()
	{
		HUDController.Instance.MoleAnimation.Hide();
	}
	
	/// <summary>
	/// Both moves take 1.5 s and are blendable, so they combine with any other DOTween move on the
	/// same transforms.
	/// </summary>
	public static void ShowGun()
	{
		if(HUDController.Instance._gunShown) return;
		HUDController.Instance._gunShown = true;
		HUDController.Instance.GunEnergyBar.DOBlendableLocalMoveBy(Vector3.up * GUN_HIDE_OFFSET, 1.5f);
		HUDController.Instance.gunBarrel.DOBlendableLocalMoveBy(Vector3.up * GUN_HIDE_OFFSET, 1.5f);
	}
	
	public static void HideGun()
	{
		if(!HUDController.Instance._gunShown) return;
		HUDController.Instance._gunShown = false;
		HUDController.Instance.GunEnergyBar.DOBlendableLocalMoveBy(Vector3.down * GUN_HIDE_OFFSET, 1.5f);
		HUDController.Instance.gunBarrel.DOBlendableLocalMoveBy(Vector3.down * GUN_HIDE_OFFSET, 1.5f);
	}

	/// <summary>
	/// ShowHUD and HideHUD both set canShowBoosterButton true. ShowHUD then shows the booster panel
	/// according to lock state, and HideHUD hides it along with each separate booster's tween.
	/// </summary>
	public static void ShowHUD()
	{
		HUDController.Instance.ProgressPanelTrans.ShowElement();
		HUDController.Instance.SettingsPanelTrans.ShowElement();

		HUDController.Instance.canShowBoosterButton = true;
		ShowBoosterButtonPanel();
	}

	public static void HideHUD()
	{
		HUDController.Instance.ProgressPanelTrans.HideElement();
		HUDController.Instance.SettingsPanelTrans.HideElement();

		HUDController.Instance.canShowBoosterButton = true;
		HideBoosterButtonPanel();
	}

    /// <summary>
    /// Differs from static ResetBoosterButtons only by case. It clears the session's selected
    /// boosters, recomputes enabled states, redraws each element and lifts the blur.
    /// </summary>
    public void resetBoosterButtons() {

        if (isFue && SessionAssistant.Instance.IsTutorialTry) {
            return;
        }

        SessionAssistant.logic.ClearSelectedBoosters();
        ResetBoosterButtons();
        RefreshBoosterButtons();


        UnblurSlots();
    }

    /// <summary>
    /// With GameController, a panel booster is enabled only if it is unlocked and either nothing is
    /// selected or it is the selected one; separate boosters follow lock state alone. If Lasso is
    /// selected, Lasso stays enabled and each other panel booster is disabled. Without
    /// GameController all boosters are enabled.
    /// </summary>
    public static void ResetBoosterButtons() {

		if (GameController.HasInstance)
		{
			var anyBoosterSelected = HUDController.Instance.PanelBoosters.Any(b => GameController.Instance.IsBoosterSelected(b.boosterType));
			foreach (UIBoosterElementBase booster in HUDController.Instance.PanelBoosters)
			{
				var boosterLocked = GameController.Instance.IsBoosterLocked(booster.boosterType);
				var otherBoosterSelected = anyBoosterSelected && !GameController.Instance.IsBoosterSelected(booster.boosterType);  
				booster.boosterButton.enabled = !boosterLocked && !otherBoosterSelected;
			}

			foreach (UIBoosterElementBase booster in HUDController.Instance.SeparateBoosters)
			{
				booster.boosterButton.enabled = !GameController.Instance.IsBoosterLocked(booster.boosterType);
			}
		}
		else
		{
			for (int i = 0; i < HUDController.Instance.PanelBoosters.Length; ++i)
			{
				HUDController.Instance.PanelBoosters[i].boosterButton.enabled = true;
			}

			for (int i = 0; i < HUDController.Instance.SeparateBoosters.Length; ++i)
			{
				HUDController.Instance.SeparateBoosters[i].boosterButton.enabled = true;
			}
		}
	}

	/// <summary>
	/// The panel slides in if at least one panel booster is unlocked, and each unlocked separate
	/// booster with a tween slides in on its own. Without GameController, each panel booster's
	/// parent is activated and all are shown.
	/// </summary>
	public static void ShowBoosterButtonPanel()
	{
		if (!HUDController.Instance.canShowBoosterButton)
		{
			return;
		}
		
		bool showPanel = false;

		if (GameController.HasInstance)
		{
			for (int i = 0; i < HUDController.Instance.PanelBoosters.Length; ++i)
			{
				bool unlocked = !GameController.Instance.IsBoosterLocked(HUDController.Instance.PanelBoosters[i].boosterType);

				showPanel |= unlocked;
			}

			for (int i = 0; i < HUDController.Instance.SeparateBoosters.Length; ++i)
			{
				if (GameController.Instance.IsBoosterLocked(HUDController.Instance.SeparateBoosters[i].boosterType))
				{
					continue;
				}
				
				var tweenTransform = HUDController.Instance.SeparateBoosters[i].GetComponent<UITweenMoveAnimation>();
				if (tweenTransform != null)
				{
					tweenTransform.ShowElement();
				}
			}
		}
		else
		{
			showPanel = true;

			for (int i = 0; i < HUDController.Instance.PanelBoosters.Length; ++i)
			{
				HUDController.Instance.PanelBoosters[i].transform.parent.gameObject.SetActive(true);
			}
			
			for (int i = 0; i < HUDController.Instance.SeparateBoosters.Length; ++i)
			{
				var tweenTransform = HUDController.Instance.SeparateBoosters[i].GetComponent<UITweenMoveAnimation>();
				if (tweenTransform != null)
				{
					tweenTransform.ShowElement();
				}
			}
		}

		if (showPanel)
		{
			HUDController.Instance.BoosterPanelTrans.ShowElement();
		}
	}

	/// <summary>
	/// Leaves enabled only the buttons whose type matches, across both arrays, without looking at
	/// locks.
	/// </summary>
	public static void SelectBooster(BoosterType boosterType)
	{
		if (!HUDController.Instance.canShowBoosterButton)
		{
			return;
		}

		for (int i = 0; i < HUDController.Instance.PanelBoosters.Length; ++i)
		{
			HUDController.Instance.PanelBoosters[i].boosterButton.enabled = HUDController.Instance.PanelBoosters[i].boosterType == boosterType;
		}

		for (int i = 0; i < HUDController.Instance.SeparateBoosters.Length; ++i)
		{
			HUDController.Instance.SeparateBoosters[i].boosterButton.enabled = HUDController.Instance.SeparateBoosters[i].boosterType == boosterType;
		}
	}

	/// <summary>
	/// When disabling, the exception booster keeps both its enabled state and its highlight, while
	/// the others also lose their highlight. When enabling, the exception is ignored and highlights
	/// stay untouched. Separate boosters always follow enable, exception included.
	/// </summary>
	public static void SetBoostersInteractability(bool enable, BoosterType? disableException = null)
	{
		if (!HUDController.Instance.canShowBoosterButton)
		{
			return;
		}

		for (int i = 0; i < HUDController.Instance.PanelBoosters.Length; ++i)
		{
			if (disableException != null && !enable && HUDController.Instance.PanelBoosters[i].boosterType == disableException)
			{
				continue;
			}

			if (HUDController.Instance.PanelBoosters[i].animator != null && !enable)
			{
				HUDController.Instance.PanelBoosters[i].animator.SetBool(ANIM_PARAM_BOOSTER_HIGHLIGHT, false);
			}
			
			HUDController.Instance.PanelBoosters[i].boosterButton.enabled = enable;
		}

		for (int i = 0; i < HUDController.Instance.SeparateBoosters.Length; ++i)
		{
			HUDController.Instance.SeparateBoosters[i].boosterButton.enabled = enable;
		}
	}

	/// <summary>
	/// Returns true only for the six types in the case list; every other value falls through to
	/// false.
	/// </summary>
	private static bool NeedBlurSlots(BoosterType boosterType)
	{
		switch (boosterType)
		{
			case BoosterType.Beehive:
			case BoosterType.Lasso:
			case BoosterType.MowingMachine:
			case BoosterType.Bull:
			case BoosterType.Mole:
			case BoosterType.Mill:
				return true;
		}

		return false;
	}

	public static void HideBoosterButtonPanel()
	{
		HUDController.Instance.BoosterPanelTrans.HideElement();

		for (int i = 0; i < HUDController.Instance.SeparateBoosters.Length; ++i)
		{
			var tweenTransform = HUDController.Instance.SeparateBoosters[i].GetComponent<UITweenMoveAnimation>();
			if (tweenTransform != null)
				tweenTransform.HideElement();
		}
	}

	public static void RefreshBoosterButtons()
	{
		for (int i = 0; i < HUDController.Instance.PanelBoosters.Length; ++i)
		{
			HUDController.Instance.PanelBoosters[i].UpdateElement();
		}

		for (int i = 0; i < HUDController.Instance.SeparateBoosters.Length; ++i)
		{
			HUDController.Instance.SeparateBoosters[i].UpdateElement();
		}
	}

	/// <summary>
	/// Ignored while an FUE is active or the session logic reports the level finished; otherwise
	/// opens the locked-element popup by name.
	/// </summary>
	public void OnLockedElementClick()
	{
		if (SessionAssistant.IsFueActive || SessionAssistant.logic.IsFinished)
		{
			return;
		}
		
		UILockedElementPopup wnd = UIMainController.Instance.GetWindow<UILockedElementPopup>("LockedElementPopup");
		wnd.OpenWindow();
	}

    /// <summary>
    /// SubMoves and AddMoves change SessionAssistant.MovesCount by one only when CanIMatch allows;
    /// they leave the static moves cache read by GetMovesCount unchanged.
    /// </summary>
    public void SubMoves() {

		if (SessionAssistant.Instance.CanIMatch()) {

			Debug.Log("------------ SubMoves");
			SessionAssistant.MovesCount--;
		}
    }

	public void AddMoves()
	{
		if (SessionAssistant.Instance.CanIMatch())
		{
			Debug.Log("------------  AddMoves");
			SessionAssistant.MovesCount++;
		}
	}

}
