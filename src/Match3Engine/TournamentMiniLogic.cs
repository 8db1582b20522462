/*
 * Collects tournament points during a level: bomb explosions and booster uses award scores that
 * fly to the HUD counter. Each award adds to ReceivedScore at once and to ReceivedScoreAnimated
 * when its flight ends. Subscriptions made in Initialize are released in OnDestroy. FinishLogic
 * applies the tournament multiplier and sends the final total to the server.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Utilities;
using DG.Tweening;
using EventBus;
using GS;
using GS.Models.Responses;
using TMPro;
using UnityEngine;

namespace Match3Engine
{
    public class TournamentMiniLogic : LevelMiniLogic
    {
        public int ReceivedScore { get; private set; }
        public int ReceivedScoreAnimated { get; private set; }

        private readonly List<BombBase> _processedBombs = new List<BombBase>();
        private readonly List<SubscriptionToken> _subTokens = new List<SubscriptionToken>();

        public override void Initialize(Match3Level.FieldData fd)
        {
            base.Initialize(fd);

            _complete = true;

            _subTokens.AddRange(new[]
            {
                EventBusCommon.Subscribe<EventBlastBombExploded>(HandleExplodedBomb),
                EventBusCommon.Subscribe<EventBoosterUsed>(HandleUsedBooster)
            });
        }

        private void OnDestroy()
        {
            foreach (var token in _subTokens)
                EventBusCommon.Unsubscribe(token);
            _subTokens.Clear();
        }

        public override void FinishLogic()
        {
            base.FinishLogic();

            // The cast truncates: 101 points with a 1.5 multiplier gives 151.5, which is stored as
            // 151.
            ReceivedScore = (int) (ReceivedScore * MonoSingleton<GameController>.Instance.GetTournamentsScoreMultiplier(true));
            // Syncs the animated counter to the multiplied total.
            ReceivedScoreAnimated = ReceivedScore;
            UpdateServerScore();
        }

        public override void ResetAll()
        {
            base.ResetAll();

            ReceivedScore = 0;
            ReceivedScoreAnimated = 0;
        }

        private void HandleUsedBooster(EventBoosterUsed e)
        {
            var boosterSettingsEntries = ResourceManager.GetGameSettings().boosterSettings;
            // This check runs first so the FirstOrDefault below always finds an entry; boosters
            // without settings award nothing.
            if (!boosterSettingsEntries.Any(b => b.type == e.BoosterType))
                return;

            var boosterSetting = boosterSettingsEntries.FirstOrDefault(b => b.type == e.BoosterType);

            SendScore(boosterSetting.tournamentScore, e.Position);
        }

        private void HandleExplodedBomb(EventBlastBombExploded e)
        {
            StartCoroutine(CollectScoreFromBombs(e));
        }

        private System.Collections.IEnumerator CollectScoreFromBombs(EventBlastBombExploded e)
        {
            // Bombs spawned by another bomb, or already counted in this frame's combo, give no
            // score.
            if (_processedBombs.Contains(e.Bomb) || e.Bomb.SpawnedFromAnotherBomb)
                yield break;

            List<BombBase> processedBombs = null;
            if (e.FullComboWay != null)
            {
                // If any bomb of the combo was already counted, the whole combo is skipped so it
                // is not scored twice.
                if (e.FullComboWay.Any(b => _processedBombs.Contains(b)))
                    yield break;

                processedBombs = new List<BombBase>(e.FullComboWay);

                var score = processedBombs.Sum(b => b.TournamentScore);

                // Combo scores count double: bombs worth 10 and 20 send 60.
                score *= 2;

                var bomb = processedBombs.FirstOrDefault(b => b != null);
                if (bomb != null)
                {
                    // The points fly from the exploding bomb if it heads the combo, and otherwise
                    // from the first bomb's mix position.
                    var from = bomb == e.Bomb
                        ? e.Bomb.transform.position
                        : bomb.mixToComboPos;
                    SendScore(score, from);
                }
            }
            else
            {
                // A lone bomb is scored without being marked as processed.
                SendScore(e.Bomb.TournamentScore, e.Bomb.transform.position);
            }

            // StartCoroutine runs this method up to its first yield at once, so other explosion
            // events of the same combo raised this frame see these bombs as counted.
            if (processedBombs != null)
                foreach (var bb in processedBombs)
                    _processedBombs.Add(bb);

            // The combo stays marked for one frame and is then released.
            yield return null;

            if (processedBombs != null)
                foreach (var bb in processedBombs)
                {
                    _processedBombs.Remove(bb);
                }
        }

        private void SendScore(int score, Vector3 from)
        {
            // Zero scores spawn no effect and publish nothing.
            if (score == 0)
                return;

            var effect = MonoSingleton<PoolManager>.Instance.TournamentScoreEffect_Pool.GetObject()
                .Spawn(null, from);
            var gfx = effect.GetComponentInChildren<TMP_Text>();
            gfx.text = "+" + score;

            var targetTransform = MonoSingleton<HUDController>.Instance.ProgressPanel.TournamentScoreCountRect;
            AnimationAssistant.main.TournamentScoreReceivedSet
                .Apply(effect.transform, new TweenSet.Args
                {
                    Graphic = gfx,
                    TargetPos = targetTransform.position.SetZ(0f)
                })
                .OnComplete(() =>
                {
                    // This runs only when the flight tween completes, so the animated total lags
                    // behind ReceivedScore.
                    ReceivedScoreAnimated += score;

                    EventBusCommon.Publish(new EventTournamentScoreReceivedAnimationEnded
                    {
                        ScoreDelta = score
                    });

                    AnimationAssistant.main.TournamentScoreCountPumpSet.Apply(targetTransform);
                    MonoSingleton<PoolManager>.Instance.TournamentScorePanelEffect_Pool.GetObject()
                        .Spawn(null, targetTransform.position.SetZ(0f));
                });

            // The score is counted immediately and announced now by EventTournamentScoreReceived;
            // the AnimationEnded event follows later.
            ReceivedScore += score;

            EventBusCommon.Publish(new EventTournamentScoreReceived
            {
                ScoreDelta = score
            });
        }

        private void UpdateServerScore()
        {
            ServerAPI.TournamentsUpdate(ReceivedScore, HandleScoreUpdateResponce);
        }

        private void HandleScoreUpdateResponce(ServerError error, ResponseTournamentsUpdate response)
        {
        }
    }
}
