/*
 * Shows the chapter-completion reward mail for the current chapter and waits for the player to
 * accept it. GetReward looks up the mail whose id is the chapter id followed by "Reward" and tags
 * its coin reward as a location-complete payout. It then registers the popup window if needed,
 * opens it, and records the location restoration for achievements. Only an accepted close reports
 * analytics and finishes the action.
 */
using Assets.Scripts.Quests;
using JetBrains.Annotations;
using RanchoBlastAnalytics;
using System;
using System.Linq;
using System.Xml;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
	class ActionChapterReward : ActionBase
	{
		private Mail _mail;
		public bool showCharacter1;
		public bool showCharacter2;
		public string clouds;
		
		public ActionChapterReward()
		{
		}

		public override void Start()
		{
			base.Start();
			GetReward();
		}

		public override void ForceFinish()
		{
			base.ForceFinish();
			GetReward();
		}

		private void GetReward()
		{
			DisableClouds(false);
			var locationId = ParentQuest.ParentDay.ParentChapter.Id;
			// Example: a chapter id "Farm" gives the mail id "FarmReward".
			var mailId = string.Format("{0}Reward", locationId);
			_mail = GameController.Instance.MailSystem.GetMailById(mailId);

			// Only the first coin reward is retagged; a mail with no coin reward opens unchanged.
			var coinReward = _mail.Rewards.FirstOrDefault(r => r is CoinsMailReward) as CoinsMailReward;
			if (coinReward != null)
				coinReward.Source = CurrencySource.LocationComplete;

			// The popup prefab is loaded from Resources and attached to the game UI only when no
			// window with that name is registered yet.
			if (!UIMainController.Instance.HasWindow(_mail.PrefabName))
			{
				var uiPrefab = Resources.Load<GameObject>("MailWindows/" + _mail.PrefabName);
				var gameUI = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
				gameUI.AddChildPopup(uiPrefab.GetComponent<UIBaseWindow>());
			}

			UIMainController.Instance.GetWindow<UIChapterCompleteRewardPopup>(_mail.PrefabName)
				.OpenMailPopup(_mail, locationId, OnCloseMailPopupWindow, showCharacter1, showCharacter2);

            DisableClouds(true);
            MonoSingleton<Achievements>.Instance.TrackRestoreLocation(ParentQuest.ParentDay.ParentChapter.LocationIndex);
        }

		private void OnCloseMailPopupWindow(PopupCallbackParameters obj)
		{
			// Any other close type returns early and leaves the action running, because Finish is
			// reached only on Accepted.
			if (obj.CallbackType != PopupCallbackType.Accepted)
			{
				return;
			}

			if (_mail != null)
			{
				MonoSingleton<RanchoBlastAnalyticsController>.Instance
					.LocationRestored(ParentQuest.ParentDay.ParentChapter.Id);
			}

			Finish();
		}

        private void DisableClouds(bool flag)
        {
            try
            {
                // The flag is the active state given to the first particle object, so false hides
                // it and true shows it. Errors such as an empty particle list are logged and
                // ignored.
                MonoSingleton<ParticleController>.Instance.particles[0].gameObject.SetActive(flag);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }

        }

		public override bool ReadXml(XmlReader subtree, Quest parent, ActionStage stage)
		{
			base.ReadXml(subtree, parent, stage);
			// The subtree is not read, and the flag is forced off, so this action always waits for
			// its popup.
			DoNotWaitForFinish = false;
			return true;
		}
	}
}
