/*
 * Runs the offer shown when a match-3 level runs out of moves. SetData lists task progress and
 * picks a fail deal by failNumber. It then shows booster icons, filtered by the player's level and
 * the Lasso lock, along with the move bonus, the optional timer tile and the coin price. The
 * button actions all read the deal that SetData stored, so SetData must run before any of them.
 * One action grants the deal for free, one buys it with coins or opens the bank when coins are
 * short, and close passes control to an ITryAgainHandler, which picks between Exit and ForceExit.
 * OpenWindow switches the HUD and sets up the tournament section.
 */
using DG.Tweening;
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core;
using Tournaments.UI;
using Match3Engine;
using Match3Engine.Core.EventSystem;
using EventManager = Match3Engine.Core.EventSystem.EventManager;
using TMPro;

public class UIOutOfMovesWindow : UIBaseWindow
{
    public Transform TaskItemsContainer;

    public Transform BoostersContainer;

    public TMP_Text CoinsCount;

    public TMP_Text MovesInBonusCount;

    public TMP_Text TimerMovesCount;

    public UITournamentPart TournamentPart;

    public GameObject TaskItemTemplate;

    public GameObject BombLinePrefab;

    public GameObject BombCrossPrefab;

    public GameObject TornadoPrefab;

    public GameObject BeehivePrefab;

    public GameObject LassoPrefab;

    public GameObject TileTimerPrefab;

    public GameObject CollectedTextObject;

    public GameObject TournamentLoseWarningObject;

    public TMP_Text TournamentScoreCountText;

    /// <summary>
    /// Set by SetData only when GameSettings.failDeals is non-null; the free, buy and analytics
    /// paths all read it.
    /// </summary>
    private GameSettings.DealForFail _actualDeal;

    /// <summary>
    /// Maps each booster type to its count in the deal, holding only the types the current match-3
    /// level has unlocked.
    /// </summary>
    private Dictionary<BoosterType, int> _boostersData;

    public override void OpenWindow()
    {
        base.OpenWindow();
        HUDController.HideHUD();
        HUDController.ShowInventory(true);
        InitTournamnets();
    }

    public UIOutOfMovesWindow SetData(List<CollectingTask> progress, int failNumber, bool withTimerMoves)
    {
        // Removes task items left from an earlier showing before new ones are built.
        foreach (Transform transform in TaskItemsContainer)
        {
            UnityEngine.Object.Destroy(transform.gameObject);
        }
        // Both texts are reset to "0" here; the deal price and InitTournamnets may overwrite them
        // later.
        CoinsCount.text = "0";
        TournamentScoreCountText.text = "0";
        foreach (CollectingTask collectingTask in progress)
        {
            // A task with a negative TargetId gets no progress item.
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
            // Each booster is offered only when the player's match-3 level is at least that
            // booster's minimum level. Lasso must also not be locked.
            if (MonoSingleton<GameController>.Instance.GetMatch3Level(false, true) >= gameSettings.GetBoosterMinMatch3Level(BoosterType.Bomb_line))
            {
                _boostersData.Add(BoosterType.Bomb_line, _actualDeal.BombLineCount);
            }
            if (MonoSingleton<GameController>.Instance.GetMatch3Level(false, true) >= gameSettings.GetBoosterMinMatch3Level(BoosterType.Bomb_Cross))
            {
                _boostersData.Add(BoosterType.Bomb_Cross, _actualDeal.BombCrossCount);
            }
            if (MonoSingleton<GameController>.Instance.GetMatch3Level(false, true) >= gameSettings.GetBoosterMinMatch3Level(BoosterType.Tornado))
            {
                _boostersData.Add(BoosterType.Tornado, _actualDeal.TornadoCount);
            }
            if (MonoSingleton<GameController>.Instance.GetMatch3Level(false, true) >= gameSettings.GetBoosterMinMatch3Level(BoosterType.Lasso) && !MonoSingleton<GameController>.Instance.IsBoosterLocked(BoosterType.Lasso))
            {
                _boostersData.Add(BoosterType.Lasso, _actualDeal.LassoCount);
            }
            foreach (Transform transform2 in BoostersContainer)
            {
                UnityEngine.Object.Destroy(transform2.gameObject);
            }
            // When the deal has no moves, the label keeps its previous text.
            if (_actualDeal.moves > 0)
            {
                MovesInBonusCount.text = "+" + _actualDeal.moves;
            }
            // The container stays hidden unless a booster with a positive count, or the timer
            // tile, is added below.
            BoostersContainer.gameObject.SetActive(false);
            // Boosters with a count of zero get no icon.
            foreach (KeyValuePair<BoosterType, int> item in _boostersData.Where((KeyValuePair<BoosterType, int> b) => b.Value > 0))
            {
                GameObject original = null;
                switch (item.Key)
                {
                    case BoosterType.Bomb_line:
                        original = BombLinePrefab;
                        break;
                    case BoosterType.Beehive:
                        original = BeehivePrefab;
                        break;
                    case BoosterType.Tornado:
                        original = TornadoPrefab;
                        break;
                    case BoosterType.Bomb_Cross:
                        original = BombCrossPrefab;
                        break;
                    case BoosterType.Lasso:
                        original = LassoPrefab;
                        break;
                }
                BoostersContainer.gameObject.SetActive(true);
                // The prefab is parented after creation with worldPositionStays false, so it takes
                // its layout from the container.
                UIBoosterInFail component = UnityEngine.Object.Instantiate<GameObject>(original).GetComponent<UIBoosterInFail>();
                component.transform.SetParent(BoostersContainer, false);
                // A count of 1 shows no number; a count of 3 shows "3".
                component.Label.text = ((item.Value <= 1) ? string.Empty : item.Value.ToString());
            }
            // The timer tile shows the deal's moves as extra timer-bomb moves. It appears only
            // when the caller requests it and the deal grants moves.
            if (withTimerMoves && _actualDeal.moves > 0)
            {
                UIBoosterInFail component2 = UnityEngine.Object.Instantiate<GameObject>(TileTimerPrefab).GetComponent<UIBoosterInFail>();
                component2.transform.SetParent(BoostersContainer, false);
                component2.Label.text = "+" + _actualDeal.moves;
                BoostersContainer.gameObject.SetActive(true);
            }
            if (_actualDeal.price > 0)
            {
                CoinsCount.text = _actualDeal.price.ToString();
            }
        }
        return this;
    }

    public void ButtonAdvertisementAction()
    {
        if (MonoSingleton<GameController>.HasInstance)
        {
            // Grants every count in the deal without spending coins and without the level check
            // that ButtonPlayAction applies.
            ExtraBundle extraBundle = new ExtraBundle
            {
                MovesCount = _actualDeal.moves,
                BombLineCount = _actualDeal.BombLineCount,
                BombCrossCount = _actualDeal.BombCrossCount,
                TornadoCount = _actualDeal.TornadoCount,
                LassoCount = _actualDeal.LassoCount,
                TimerBombMoves = _actualDeal.moves
            };
            SessionAssistant.logic.ApplyGoods(extraBundle);
            SessionAssistant.logic.ResetFailFromTimerBomb();
            HUDController.HideAlice(false);
            CloseWindow();
        }
    }

    public void ButtonPlayAction()
    {
        if (MonoSingleton<GameController>.HasInstance)
        {
            // When the coin spend succeeds, the price is added to the session's used gold, the
            // level-filtered bundle is applied, and the window closes before analytics are
            // tracked.
            if (MonoSingleton<GameController>.Instance.TrySpendCoins(_actualDeal.price, PurchaseCategory.BlastLevel, "Moves"))
            {
                MonoSingleton<SessionAssistant>.Instance.usedGoldValue += _actualDeal.price;
                ExtraBundle extraBundle = new ExtraBundle
                {
                    MovesCount = _actualDeal.moves,
                    BombLineCount = (this.IsBoosterAvailable(0) ? _actualDeal.BombLineCount : 0),
                    BombCrossCount = (this.IsBoosterAvailable(1) ? _actualDeal.BombCrossCount : 0),
                    TornadoCount = (this.IsBoosterAvailable(2) ? _actualDeal.TornadoCount : 0),
                    LassoCount = (this.IsBoosterAvailable(4) ? _actualDeal.LassoCount : 0),
                    TimerBombMoves = _actualDeal.moves
                };
                SessionAssistant.logic.ApplyGoods(extraBundle);
                SessionAssistant.logic.ResetFailFromTimerBomb();
                HUDController.HideAlice(false);
                CloseWindow();
                if (MonoSingleton<AnalyticsController>.HasInstance)
                {
                    MonoSingleton<AnalyticsController>.Instance.TrackUseTurnsRefill(_actualDeal.PackageIndex, _actualDeal.price);
                    return;
                }
            }
            else
            {
                // If coins are short, the purchase source is recorded and the bank popup opens.
                // This window stays open underneath.
                MonoSingleton<IapController>.Instance.TrackCurrentSource(IAPSource.BlastMoves, "BlastMoves");
                UIBankPopup window = UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup");
                // Read before the popup opens. When the popup closes, Alice is shown again only if
                // tournaments were inactive at this moment.
                bool tournamentsIsActive = MonoSingleton<GameController>.HasInstance && MonoSingleton<GameController>.Instance.TournamentsActive;
                window.OpenPopup(delegate (PopupCallbackParameters x)
                {
                    if (!tournamentsIsActive)
                    {
                        HUDController.ShowAlice(false, null);
                    }
                });
                HUDController.HideAlice(false);
            }
        }
    }

    /// <summary>
    /// Available when the booster at index i has a minimum match-3 level at or below the player's
    /// current level.
    /// </summary>
    private bool IsBoosterAvailable(int i)
    {
        return ResourceManager.GetGameSettings().boosterSettings[i].minMatch3Level <= MonoSingleton<GameController>.Instance.GetMatch3Level(false, true);
    }

    public void ButtonCloseAction()
    {
        // Passes the exit to ITryAgainHandler entries whose CanShow returns true, with Exit and
        // ForceExit as the two endings they can call.
        EventManager.NotifyResponsibilityQueue<ITryAgainHandler>((ITryAgainHandler x) => x.CanShow(), delegate (ITryAgainHandler x)
        {
            x.Exit(new Action(this.Exit), new Action(this.ForceExit));
        }, true);
    }

    /// <summary>
    /// Ends the failed session in this order: it tracks the failure, ends the session, takes a
    /// heart, clears the level-started flag and saves. It then offers a retry if at least one heart
    /// remains, and quits the level otherwise.
    /// </summary>
    protected void Exit()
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

    /// <summary>
    /// Does the same teardown as Exit but always quits the level without offering a retry.
    /// </summary>
    protected void ForceExit()
    {
        SessionAssistant.logic.TrackLevelFailed();
        MonoSingleton<SessionAssistant>.Instance.EndSession();
        MonoSingleton<GameController>.Instance.TrySubstractHeart(false);
        MonoSingleton<StorageController>.Instance.Match3LevelStarted(false);
        MonoSingleton<StorageController>.Instance.SaveAll(true, false, false);
        CloseWindow();
        MonoSingleton<GameController>.Instance.QuitMatch3Level(false);
    }

    public override void CloseWindow()
    {
        base.CloseWindow();
        // The hide animation plays only if InitTournamnets activated the tournament section.
        if (TournamentPart.gameObject.activeSelf)
        {
            TournamentPart.GetComponent<DOTweenAnimation>().DORestartById("hide");
        }
    }

    private void InitTournamnets()
    {
        bool flag = MonoSingleton<GameController>.HasInstance && MonoSingleton<GameController>.Instance.TournamentsActive;
        if (flag)
        {
            // When the section cannot appear it is hidden, and Alice is shown in its place.
            if (TournamentPart.CanAppear)
            {
                TournamentPart.gameObject.SetActive(true);
                TournamentPart.GetComponent<DOTweenAnimation>().DORestartById("show");
                TournamentPart.Refresh();
            }
            else
            {
                TournamentPart.gameObject.SetActive(false);
                HUDController.ShowAlice(false, null);
            }
            CollectedTextObject.SetActive(false);
            TournamentLoseWarningObject.SetActive(true);
            // Shows the tournament score from the session logic. Without that component, the text
            // keeps its previous value, which is "0" after SetData.
            TournamentMiniLogic component = SessionAssistant.logic.GetComponent<TournamentMiniLogic>();
            if (component != null)
            {
                this.TournamentScoreCountText.text = component.ReceivedScore.ToString();
                return;
            }
        }
        else
        {
            TournamentPart.gameObject.SetActive(false);
            CollectedTextObject.SetActive(true);
            TournamentLoseWarningObject.SetActive(false);
            HUDController.ShowAlice(false, null);
        }
    }
}
