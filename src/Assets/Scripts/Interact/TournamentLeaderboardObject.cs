/*
 * On click, opens the tournament leaderboard popup only when tournaments are active and the
 * configured final quest exists and is complete.
 */
using Assets.Scripts;
using Assets.Scripts.Interact;
using Assets.Scripts.Quests;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Interact
{
    public class TournamentLeaderboardObject : InteractableObject3D
    {
        public override void OnClick(PointerEventData eventData)
        {
            base.OnClick(eventData);

            var isActive = MonoSingleton<GameController>.Instance.TournamentsActive;          
            var finalQuest = MonoSingleton<QuestSystem>.Instance.GetQuestByName(ResourceManager.GetGameSettings().TournamentSettings.TournamentsFinalQuest);

            // A missing final quest keeps the popup shut; e.g. TournamentsActive true with the
            // quest still in progress gives false, so nothing opens.
            if (finalQuest != null)
            {
                isActive &= (finalQuest.Status == Quest.State.Complete);
            }
            else
            {
                isActive = false;
            }

            if (isActive)
            {
                UITournamentPopup popup = UIMainController.Instance.GetWindow<UITournamentPopup>("TournamentLeaderboardPopup");
                popup.OpenWindow();
            }
        }
    }

}
