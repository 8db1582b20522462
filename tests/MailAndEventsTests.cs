using System.Linq;
using Assets.Scripts.Core;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Mail, the daily bonus, events, tournaments, achievements and notifications, with the game
/// booted through the start against the stand-in server.
/// </summary>
public class MailAndEventsTests
{
    /// <summary>
    /// A mail shows the HUD's mail notification; its tap opens the lives inbox with the mail's row,
    /// whose tap claims it: the reward is paid once and the inbox closes empty.
    /// </summary>
    [Fact]
    public void MailClaimedFromTheInboxPaysOnce()
    {
        TestGame.Run(null, server =>
        {
            TestGame.Boot(server);
            int coins = GameController.Instance.GetCurrency(SoftCurrencyType.Coins);
            GameController.Instance.AddMail("achv_BuyLive");
            var hud = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
            var mail = hud.notificationsPanel.mailsNotificationElement;
            Assert.True(mail.gameObject.activeInHierarchy);
            Tap(mail.button.transform);
            var inbox = UIMainController.Instance.GetWindow<UILivesInboxPopup>("LivesInboxPopup");
            Assert.True(inbox.IsWindowVisible());
            var row = inbox.RequestsContainer.GetAllItems().Values.Single();
            Assert.Equal("Achievement reward", row.NameTextElement.text);
            Tap(row.transform, "Button");
            Host.RunFrames(120);
            Assert.Equal(coins + 100, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            Assert.False(inbox.IsWindowVisible());
            Assert.Empty(GameController.Instance.GetMailIds());
            Assert.False(mail.gameObject.activeSelf);

            GameController.Instance.ClaimMail(GameController.Instance.MailSystem.GetMailById("achv_BuyLive"));
            Host.RunFrames(120);
            Assert.Equal(coins + 100, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
        });
    }

    private static Transform FindChild(Transform root, string name)
    {
        return root.GetComponentsInChildren<Transform>(true).First(t => t.name == name);
    }

    /// <summary>
    /// Taps the object (or its child of that name) and lets half a second pass.
    /// </summary>
    private static void Tap(Transform target, string child = null)
    {
        Assert.True(EventSystem.Click((child == null ? target : FindChild(target, child)).gameObject));
        Host.RunFrames(30);
    }
}
