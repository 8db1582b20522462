/*
 * Fills the tournament out-of-moves panel with the current score multiplier and a localized
 * description chosen by losing streak. It refreshes every time the object is enabled and opens the
 * tournament info popup on request.
 */
using UnityEngine;
using TMPro;

namespace Tournaments.UI {
    public class UITournamentBlastOutOfMoves : MonoBehaviour {
        public TMP_Text ScoreMultiplierText;
        public TMP_Text InnerScoreMultiplierText;
        public TMP_Text DescriptionText;
        public string[] DescriptionKeys;

        /// <summary>
        /// True only when the multiplier is above 1.
        /// </summary>
        public bool CanAppear => MonoSingleton<GameController>.Instance.GetTournamentsScoreMultiplier() > 1;

        void OnEnable() {
            Refresh();
        }

        public void Refresh() {
            var mult = MonoSingleton<GameController>.Instance.GetTournamentsScoreMultiplier();
            var value = MonoSingleton<GameController>.Instance.GetLosingStreakValue();
            
            // A streak of 0 or 1 is used as an index into DescriptionKeys, so that array needs at
            // least two entries. A streak of 2 or more clears the text instead.
            if (value < 2) {
                DescriptionText.text = Language.Get(DescriptionKeys[value], "Common");
            }
            else {
                DescriptionText.text = string.Empty;
            }
            // Both labels show the multiplier with an x prefix, so a multiplier of 3 appears as
            // "x3".
            ScoreMultiplierText.text = "x" + mult;
            InnerScoreMultiplierText.text = "x" + mult;            
        }

        public void ShowTournamentInfo() {
            var popup = UIMainController.Instance.GetWindow<UIPopupWindow>("TournamentBlastInfoPopup");
            popup.OpenPopup();
        }
    }
}
