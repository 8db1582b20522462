
/// <summary>
/// Read-only holder for one day's daily bonus entry: its display text, day state, day number and
/// product view, all fixed by the constructor.
/// </summary>
public class DailyBonusRewardData
{
  public DailyBonusRewardData(string rewardUiText, DailyBonusDayState state, int day, UIBaseProduct uiBaseProduct)
  {
    this.RewardUiText = rewardUiText;
    this.RewardUiState = state;
    this.Day = day;
    this.UIBaseProduct = uiBaseProduct;
  }

  public string RewardUiText { get; private set; }
  public DailyBonusDayState RewardUiState { get; private set; }
  public int Day { get; private set; }
  public UIBaseProduct UIBaseProduct { get; private set; }
}
