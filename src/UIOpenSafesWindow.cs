/*
 * Drives the safes window: it binds UISafeElement views to the SafesController's safes, shows the
 * key count, the tip and the reward items for the current safe, and animates opening and emptying
 * it. OpenWindow starts the controller and, if the current safe can be opened or devastated, runs
 * OpenSafeRoutine, which plays the safe's open animation, opens it in the controller and hands
 * over to DevastateSafeRoutine. That routine flies a gift effect to the mail notification,
 * devastates the safe, then either marks the next safe available or, when none is left, rebinds
 * and refreshes every safe view. A blocking object covers input during these routines.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Match3Engine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Events;

public class UIOpenSafesWindow : UIBaseWindow
{
    [SerializeField] private List<UISafeElement> _safes;
    [SerializeField] private TextMeshProUGUI _collectedKeys;
    [SerializeField] private RectTransform _rewardsContainer;
    [SerializeField] private GameObject[] _tips;
    [SerializeField] private GameObject _plusTemplate;
    [SerializeField] private GameObject _blockInput;
    [SerializeField] private CanvasGroup _giftEffect;
    [SerializeField] private LocalTweenSet _giftEffectFlySet;
    [SerializeField] private LocalTweenSet _giftEffectArriveMailSet;
    
    private List<UIRewardItem> _rewards;
    /// <summary>
    /// These two remember which safe's tip and rewards are shown, so UpdateUI rebuilds them only
    /// when the pack id or safe number changes.
    /// </summary>
    private string _currSafePackId;
    private int _currSafeNum;
    private bool _isDirty = false;

    protected override void CreateWindow()
    {
        base.CreateWindow();

        // Subscription is skipped when the controller does not exist yet; OnDestroy removes it.
        if (MonoSingleton<GameController>.Instance.SafesController != null)
        {
            MonoSingleton<GameController>.Instance.SafesController.OnChangeProgress += SetDirty;
        }
    }
    
    public override void OpenWindow() 
    { 
        base.OpenWindow();

        // The controller is started before IsActive is read, so the check sees its state after
        // starting.
        MonoSingleton<GameController>.Instance.SafesController.Start();

        if (!MonoSingleton<GameController>.Instance.SafesController.IsActive)
        {
            ShowNoAvailableSafes();
            return;
        }

        // Views are bound to the controller's safes before UpdateUI refreshes them.
        UpdateSafeElements();
        UpdateUI();
        
        if (MonoSingleton<GameController>.Instance.SafesController.CanOpenCurrentSafe() ||
            MonoSingleton<GameController>.Instance.SafesController.CanDevastateCurrentSafe())
        {
            StartCoroutine(OpenSafeRoutine());
        }
    }

    public override void CloseWindow() 
    {
        base.CloseWindow();
        UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").ShowBottomElements();
    }
    
    private void OnDestroy()
    {
        if (MonoSingleton<GameController>.Instance)
        {
            MonoSingleton<GameController>.Instance.SafesController.OnChangeProgress -= SetDirty;
        }
    }

    public void OnPlayButtonClick()
    {
        var gameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
        gameWindow.OnStartMatch3ButtonClick(Match2Type.Safe);
        // base.CloseWindow is called directly, so the override that shows the game UI's bottom
        // elements is bypassed when leaving for a safe match-3 game.
        base.CloseWindow();
    }

    private IEnumerator OpenSafeRoutine()
    {
        LockInput(true);

        var safeController = MonoSingleton<GameController>.Instance.SafesController;
        var currentSafe = safeController.CurrentSafe;

        var currentSafeUI = GetSafeUI(currentSafe);
        
        yield return new WaitForSeconds(1);

        // A safe that can already be devastated skips the open step; otherwise the view's open
        // animation finishes before the controller opens the safe and the key counter is
        // refreshed.
        if(safeController.CanDevastateCurrentSafe() == false)
        {
            yield return StartCoroutine(currentSafeUI.OpenRoutine());
            safeController.OpenCurrentSafe();
            UpdateKeysUI();
        }

        LockInput(false);

        yield return StartCoroutine(DevastateSafeRoutine());
    }

    private IEnumerator DevastateSafeRoutine()
    {
        LockInput(true);

        var safeController = MonoSingleton<GameController>.Instance.SafesController;
        var currentSafe = safeController.CurrentSafe;

        var currentSafeUI = GetSafeUI(currentSafe);

        // Show rewards
        StartCoroutine(ReceiveRewardsRoutine());
        // The rewards routine runs in parallel; this wait lets its fade and gift flight play
        // before the controller devastates the safe.
        yield return new WaitForSeconds(1.5f);

        safeController.DevastateCurrentSafe();
        // CurrentSafe is read again after devastation; when it is null, GetSafeUI returns null and
        // the else branch refreshes all views.
        currentSafe = safeController.CurrentSafe;
        currentSafeUI = GetSafeUI(currentSafe);

        if (currentSafeUI != null)
        {
            StartCoroutine(currentSafeUI.SetAvailRoutine());
        }
        else
        {
            // Set safes' states
            UpdateSafeElements();
            // Show Safes' states
            for (int i = (_safes.Count - 1); i >= 0; --i)
            {
                // Views refresh from last to first, half a second apart.
                _safes[i].UpdateUI();
                yield return new WaitForSeconds(0.5f);
            }
        }
        
        UpdateUI();

        // Fades the rewards container back in after UpdateUI may have refilled it for the next
        // safe.
        _rewardsContainer.GetComponent<CanvasGroup>().DOFade(1, 0.5f);
        LockInput(false);
    }

    private void LockInput(bool locked)
    {
        _blockInput.SetActive(locked);
    }

    private UISafeElement GetSafeUI(SafesController.Safe safe)
    {
        if (safe == null)
        {
            return null;
        }

        // Matches by reference against each view's Origin; returns null when no view holds the
        // safe.
        return _safes.Find(x => x.Origin == safe);
    }

    private IEnumerator ReceiveRewardsRoutine()
    {
        var notifPanel = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").notificationsPanel;
        UIMailNotificationElement targetElement = notifPanel.GetMainElement();

        // In case we don't have the mail notification element, do nothing
        if (targetElement == null)
        {
            yield break;
        }

        var giftRect = _giftEffect.GetComponent<RectTransform>();

        // The gift starts at the rewards container and is reparented to the main UI root, keeping
        // its world position, so it can fly outside this window.
        giftRect.transform.position = _rewardsContainer.position;
        _giftEffect.transform.SetParent(UIMainController.Instance.transform, true);
        _giftEffect.gameObject.SetActive(true);

        var seq = _giftEffectFlySet.Apply(_giftEffect.transform, new LocalTweenSet.Args()
        {
            CanvasGroup = _giftEffect,
            TargetPos = targetElement.transform.position,
        });

        // When the flight completes, the mail element plays its arrive tween and the gift's
        // anchored position is reset to zero.
        seq.OnComplete(() =>
        {
            _giftEffectArriveMailSet.Apply(targetElement.transform, null);
            giftRect.anchoredPosition = Vector2.zero;
        });

        _rewardsContainer.GetComponent<CanvasGroup>().DOFade(0, 0.3f);
        yield return new WaitForSeconds(0.3f);

        // -1 matches no index, so every tip is hidden.
        SelectTip(-1);
        yield return new WaitForSeconds(1);

        // After 1.3 seconds in total the sequence is killed without forcing completion, so the
        // arrive tween plays only if the flight already finished; the gift then returns under this
        // window.
        seq.Kill(false);

        _giftEffect.gameObject.SetActive(false);
        _giftEffect.transform.SetParent(transform, false);
    }

    private void UpdateUI()
    {
        var controller = MonoSingleton<GameController>.Instance.SafesController;

        for (int i = 0; i < _safes.Count; ++i)
        {
            _safes[i].UpdateUI();
        }

        var currentSafeNum = controller.CurrentSafeNum;
        var currentSafe = controller.CurrentSafe;

        UpdateKeysUI();

        if (_currSafePackId != controller.CurrentSafePackId || _currSafeNum != currentSafeNum)
        {
            _currSafePackId = controller.CurrentSafePackId;
            _currSafeNum = currentSafeNum;

            // The tip index is the current safe number; a number past the tips array shows none.
            SelectTip(currentSafeNum);
            FillRewards(controller.GetCurrentSafeRewardsInfo());
        }
    }

    private void UpdateSafeElements()
    {
        var controller = MonoSingleton<GameController>.Instance.SafesController;
        var safes = controller.Safes;

        // Views beyond the controller's safe count get a null Origin; an Origin is reassigned only
        // when it differs.
        for (int i = 0; i < _safes.Count; ++i)
        {
            if (i < safes.Count)
            {
                if (_safes[i].Origin != safes[i])
                {
                    _safes[i].Origin = safes[i];
                }
            }
            else
            {
                _safes[i].Origin = null;
            }
        }
    }

    private void UpdateKeysUI()
    {
        // Shown as collected/target, e.g. 3/5.
        _collectedKeys.text = $"{MonoSingleton<GameController>.Instance.SafesController.CollectedKeysAmount}/{MonoSingleton<GameController>.Instance.SafesController.TargetKeysAmount}";
    }

    private void FillRewards(List<MailRewardBase> mailRewards)
    {
        // Destroy is deferred to the end of the frame, so the old items and separators are still
        // present while the new ones are added.
        foreach (RectTransform child in _rewardsContainer)
        {
            Destroy(child.gameObject);
        }

        if (_rewards == null)
        {
            _rewards = new List<UIRewardItem>();
        }
        else
        {
            _rewards.Clear();
        }

        // A null reward list leaves the container empty.
        if (mailRewards != null)
        {
            for (int i = 0; i < mailRewards.Count; ++i)
            {
                // A plus separator precedes every reward but the first, so three rewards give
                // reward + reward + reward.
                if (i >= 1)
                {
                    GameObject newPlus = Instantiate(_plusTemplate);
                    newPlus.transform.SetParent(_rewardsContainer, false);
                    newPlus.gameObject.SetActive(true);
                }

                // Each prefab is loaded from RewardPrefabs/Safes by the name the reward supplies.
                var resourcePrefab = ResourceManager.GetResource<UIRewardItem>("RewardPrefabs/Safes", mailRewards[i].GetUIPrefabName());
                var itemObject = Instantiate(resourcePrefab);
                itemObject.transform.SetParent(_rewardsContainer, false);
                itemObject.gameObject.SetActive(true);

                itemObject.SetReward(mailRewards[i]);

                _rewards.Add(itemObject);
            }
        }
    }

    private void SelectTip(int num)
    {
        for (int i = 0; i < _tips.Length; i++)
        {
            _tips[i].gameObject.SetActive(i == num);
        }
    }

    private void SetDirty()
    {
        _isDirty = true;
    }

    private void ShowNoAvailableSafes()
    {
    }
}
