using DG.Tweening;
using Match3Engine;
using TMPro;
using UnityEngine;

namespace Tournaments.UI {
    /// <summary>
    /// The tournament score on the level-complete frame: counts up from zero to the points the
    /// level brought (multiplier included).
    /// </summary>
    public class UITournamentBlastScoreboard : MonoBehaviour {
        public TMP_Text ScoreText;
        public float Duration = 1f;

        public void AnimateScore() {
            var logic = SessionAssistant.logic != null ? SessionAssistant.logic.GetComponent<TournamentMiniLogic>() : null;
            var score = logic != null ? logic.ReceivedScore : 0;
            var shown = 0;
            ScoreText.text = "0";
            DOTween.To(() => shown, x => {
                shown = x;
                ScoreText.text = x.ToString();
            }, score, Duration);
        }
    }
}
