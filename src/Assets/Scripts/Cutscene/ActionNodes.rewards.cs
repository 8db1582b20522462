/*
 * Cutscene node that shows a tournament result and then its reward. Start opens the result popup
 * through the UI queue; when that popup calls back, the reward chest popup opens with the
 * tournament's reward, and closing it raises OnNextReceivedReward. ForceFinish skips the result
 * popup and goes straight to the reward. SetTournament has to be called first, because both popups
 * read the stored tournament part.
 */
using System;
using Tournaments.UI;
using UnityEngine;
using Assets.Scripts.Cutscene;

namespace Assets.Scripts.Cutscene
{
  [Serializable, NodeGroup("Tournaments")]
  public class TournamentRewardNode : ActionNode
  {
    protected TournamentPart m_TournamentPart;
    public event Action OnNextReceivedReward;

    public TournamentRewardNode() : base()
    {
    }

    public void SetTournament(TournamentPart tournament)
    {
      this.m_TournamentPart = tournament;
    }

    public override void Start()
    {
      base.Start();
      this.ShowResult();
    }

    public override void ForceFinish()
    {
      base.ForceFinish();
      this.GetReward();
    }

    public void ShowResult()
    {
      UITournamentResultPopup window = UIMainController.Instance.GetWindow<UITournamentResultPopup>("TournamentResultPopup");
      window.SetData(
        this.m_TournamentPart.type,
        this.m_TournamentPart.Scores,
        this.m_TournamentPart.Position,
        (obj) =>
        {
          this.GetReward();
        }
      );
      UIMainController.Instance.OpenInQueue(window);
    }

    private void GetReward()
    {
      UIRewardChestPopup window = UIMainController.Instance.GetWindow<UIRewardChestPopup>("RewardChestPopup");
      window.SetData(this.m_TournamentPart.GetReward(), CurrencySource.Tournament);
      window.OpenWindow();
      window.OnWindowClosed += () =>
      {
        // Copied to a local so that the null check and the call use the same subscriber list.
        Action onNextReceivedReward = this.OnNextReceivedReward;
        if (onNextReceivedReward == null)
          return;
        onNextReceivedReward();
      };
    }

    private void OnCloseMailPopupWindow(PopupCallbackParameters obj)
    {
      this.Finish();
    }
  }
}
