using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Offers the daily bonus: its window opens when a day is due.
    /// </summary>
    internal class ActionDailyReward : ActionInstant
    {
        protected override void Apply()
        {
            GameController.Instance.DailyBonus.CheckDailyBonus(Mathf.RoundToInt(GameController.Instance.AbsenceTimeInMinutes));
        }
    }
}
