/*
 * Runs the offer shown when a timed match-3 level runs out of time. SetData lists task progress
 * and picks a fail deal by failNumber. It then shows a time bonus, booster icons built from one
 * shared prefab with swapped sprites, and the coin price. ButtonPlayAction reads the stored deal,
 * so SetData must run first. That action spends coins to add time and boosters, or opens the bank
 * when coins are short. ButtonCloseAction ends the failed session and either offers a retry or
 * quits. CloseWindow clears the task items and the coin text so the next showing starts empty.
 */
using DG.Tweening;
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Match3Engine;
using Assets.Scripts.Core;
using TMPro;

public class UITimeUpWindow : UIBaseWindow
{
    public Transform TaskItemsContainer;

    public Transform BoostersContainer;

    public TMP_Text CoinsCount;

    public TMP_Text MovesInBonusCount;

    public GameObject Plus;

    public GameObject TaskItemTemplate;

    public GameObject BoosterPrefab;

    public GameObject TimeupPrefab;

    public int evenItemRotation;

    public Sprite BombLineIcon;

    public Sprite BombCrossIcon;

    public Sprite TornadoIcon;

    public Sprite BeehiveIcon;

    public Sprite LassoIcon;

    /// <summary>
    /// Set by SetData only when GameSettings.failDeals is non-null; ButtonPlayAction reads it.
    /// </summary>
    private GameSettings.DealForFail _actualDeal;

    private Dictionary<BoosterType, int> _boostersData;

    public override void OpenWindow()
    {
        base.OpenWindow();
    }

    /// <summary>
    /// Clearing here, on top of SetData's own clearing, leaves no stale items or price while the
    /// window is closed.
    /// </summary>
    public override void CloseWindow()
    {
        foreach (Transform transform in TaskItemsContainer)
        {
            UnityEngine.Object.Destroy(transform.gameObject);
        }
        CoinsCount.text = "0";
        base.CloseWindow();
    }

    public UITimeUpWindow SetData(List<CollectingTask> progress, int failNumber)
    {
        foreach (Transform transform in TaskItemsContainer)
        {
            UnityEngine.Object.Destroy(transform.gameObject);
        }
        foreach (CollectingTask collectingTask in progress)
        {
            if (collectingTask.TargetId >= 0)
            {
                GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(TaskItemTemplate, TaskItemsContainer, false);
                gameObject.GetComponent<UICollectTaskInfo>().SetIcon(collectingTask.TargetId);
                gameObject.GetComponent<UICollectTaskInfo>().SetData(collectingTask.Collected, collectingTask.Need);
            }
        }
        GameSettings gameSettings = ResourceManager.GetGameSettings();
        if (gameSettings.failDeals != null)
        {
            // The index is clamped to the deal array. With 3 deals, failNumber 5 uses deal 2 and
            // -1 uses deal 0.
            failNumber = Mathf.Clamp(failNumber, 0, gameSettings.failDeals.Length - 1);
            _actualDeal = gameSettings.failDeals[failNumber];
            _boostersData = new Dictionary<BoosterType, int>();
            // These three boosters are listed without any level check. Lasso is added only when it
            // is not locked.
            _boostersData.Add(BoosterType.Bomb_line, _actualDeal.BombLineCount);
            _boostersData.Add(BoosterType.Bomb_Cross, _actualDeal.BombCrossCount);
            _boostersData.Add(BoosterType.Tornado, _actualDeal.TornadoCount);
            if (!MonoSingleton<GameController>.Instance.IsBoosterLocked(BoosterType.Lasso))
            {
                _boostersData.Add(BoosterType.Lasso, _actualDeal.LassoCount);
            }
            foreach (Transform transform2 in BoostersContainer)
            {
                UnityEngine.Object.Destroy(transform2.gameObject);
            }
            // The plus sign stays hidden until the first booster icon is added below.
            this.Plus.SetActive(false);
            if (_actualDeal.time > 0f)
            {
                // The bonus time is inserted into the localized "TimeUpWindow.Time" format from
                // the Match3 table and prefixed with "+". With no time bonus, the label keeps its
                // previous text.
                MovesInBonusCount.text = "+" + string.Format(Language.Get("TimeUpWindow.Time", "Match3"), _actualDeal.time);
            }
            // Boosters with a count of zero get no icon.
            foreach (KeyValuePair<BoosterType, int> keyValuePair in _boostersData.Where((KeyValuePair<BoosterType, int> b) => b.Value > 0))
            {
                GameObject gameObject2 = UnityEngine.Object.Instantiate<GameObject>(BoosterPrefab, BoostersContainer, false);
                UIBoosterInFail component = gameObject2.GetComponent<UIBoosterInFail>();
                // A count of 1 shows no number; a count of 3 shows "3".
                component.Label.text = ((keyValuePair.Value <= 1) ? string.Empty : keyValuePair.Value.ToString());
                if (!Plus.activeSelf)
                {
                    Plus.SetActive(true);
                }
                switch (keyValuePair.Key)
                {
                    case BoosterType.Bomb_line:
                        component.Image.sprite = BombLineIcon;
                        break;
                    case BoosterType.Beehive:
                        component.Image.sprite = BeehiveIcon;
                        break;
                    case BoosterType.Tornado:
                        component.Image.sprite = TornadoIcon;
                        break;
                    case BoosterType.Bomb_Cross:
                        component.Image.sprite = BombCrossIcon;
                        break;
                    case BoosterType.Lasso:
                        component.Image.sprite = LassoIcon;
                        break;
                }
            }
            // When the price is zero, CoinsCount keeps its current text, which is "0" after
            // CloseWindow.
            if (_actualDeal.price > 0)
            {
                CoinsCount.text = _actualDeal.price.ToString();
            }
        }
        return this;
    }

    public void ButtonPlayAction()
    {
        if (MonoSingleton<GameController>.HasInstance)
        {
            // On success, the deal's time and all four booster counts are applied and the window
            // closes. Unlike the out-of-moves offer, this bundle applies no level filter.
            if (MonoSingleton<GameController>.Instance.TrySpendCoins(_actualDeal.price, PurchaseCategory.None, "-"))
            {
                ExtraBundle extraBundle = new ExtraBundle
                {
                    TimeAdd = (float)_actualDeal.time,
                    BombLineCount = _actualDeal.BombLineCount,
                    BombCrossCount = _actualDeal.BombCrossCount,
                    TornadoCount = _actualDeal.TornadoCount,
                    LassoCount = _actualDeal.LassoCount
                };
                SessionAssistant.logic.ApplyGoods(extraBundle);
                CloseWindow();
                if (MonoSingleton<AnalyticsController>.HasInstance)
                {
                    MonoSingleton<AnalyticsController>.Instance.TrackUseTurnsRefill(_actualDeal.PackageIndex, _actualDeal.price);
                    return;
                }
            }
            else
            {
                // If coins are short, the bank popup opens with an empty callback and this window
                // stays open.
                UIBankPopup window = UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup");
                window.OpenPopup(delegate (PopupCallbackParameters x)
                {
                });
            }
        }
    }

    /// <summary>
    /// Ends the failed session in this order: it tracks the failure, ends the session, takes a
    /// heart, clears the level-started flag and saves. It then opens the retry window if at least
    /// one heart remains, and quits the level otherwise.
    /// </summary>
    public void ButtonCloseAction()
    {
        SessionAssistant.logic.TrackLevelFailed();
        MonoSingleton<SessionAssistant>.Instance.EndSession();
        MonoSingleton<GameController>.Instance.TrySubstractHeart(false);
        MonoSingleton<StorageController>.Instance.Match3LevelStarted(false);
        MonoSingleton<StorageController>.Instance.SaveAll(true, false, false);
        CloseWindow();
        if (MonoSingleton<GameController>.Instance.GetHearts() >= 1)
        {
            UITryLevelAgainWindow window = UIMainController.Instance.GetWindow<UITryLevelAgainWindow>("TryLevelAgain");
            window.SetData(MonoSingleton<GameController>.Instance.GetMatch3Level(false, false));
            window.OpenWindow();
            return;
        }
        MonoSingleton<GameController>.Instance.QuitMatch3Level(false);
    }
}
