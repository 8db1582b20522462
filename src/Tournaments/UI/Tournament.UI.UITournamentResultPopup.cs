/*
 * Tournament result popup: SetData fills the title from the tournament type and the description
 * with the placing, and stores the callback that GetRewardAction triggers by closing the window as
 * accepted.
 */
using System;
using TMPro;
using DG.Tweening;
using UnityEngine;

namespace Tournaments.UI
{
  public class UITournamentResultPopup : UIPopupWindow
  {
    public TMP_Text TitleText;
    public TMP_Text DescriptionText;

    public void SetData(TournamentEventItem.TournamentType type, int scores, int rank, Action<PopupCallbackParameters> callback)
    {
      this.TitleText.text = Language.Get(this.GetTitleKey(type), "Common");
      // The placing is shown as rank + 1, so a rank of 0 appears as 1.
      this.DescriptionText.text = string.Format(Language.Get("TournamentResultPopup.Description", "Common"), rank + 1);
      this._callback = callback;
    }
    
    public void GetRewardAction()
    {
      this.CloseWindow(new PopupCallbackParameters()
      {
        CallbackType = PopupCallbackType.Accepted
      });
    }

    public string GetTitleKey(TournamentEventItem.TournamentType type)
    {
      switch (type)
      {
        case TournamentEventItem.TournamentType.day:
          return "TournamentResultPopup.TitleDay";
        case TournamentEventItem.TournamentType.week:
          return "TournamentResultPopup.TitleWeek";
        case TournamentEventItem.TournamentType.month:
          return "TournamentResultPopup.TitleMonth";
        default:
          // Any type other than day, week or month gets no title key.
          return null;
      }
    }
  }
}
