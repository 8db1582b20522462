using System.IO;
using System.Linq;
using System.Xml;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Lives, currencies and the bank from the HUD, and rewards shown through RewardDisplayer, with the
/// game booted through the start against the stand-in server.
/// </summary>
public class LivesAndBankTests
{
    /// <summary>
    /// A claimed mail queues its rewards on RewardDisplayer, which flies a coin with its "+count" and
    /// the booster's icon to the HUD; each reward is paid once.
    /// </summary>
    [Fact]
    public void MailRewardIsShownAndPaidOnce()
    {
        TestGame.Run(null, server =>
        {
            TestGame.Boot(server);
            int coins = GameController.Instance.GetCurrency(SoftCurrencyType.Coins);
            int tornados = GameController.Instance.GetBoosterCount(BoosterType.Tornado);
            var mail = new Mail("gift1");
            mail.ReadXml(XmlReader.Create(new StringReader("<mail><reward type=\"coins\"><coins>150</coins></reward>"
                + "<reward type=\"booster\"><type>Tornado</type><amount>2</amount></reward></mail>")));

            mail.ReceiveAllRewards();
            var display = UIMainController.Instance.GetWindow<RewardDisplayer>("RewardDisplayer");
            Host.RunFrames(30);
            Assert.Contains(display.GetComponentsInChildren<ParticleSystem>(), p => p.gameObject.activeSelf);
            Assert.Contains(display.GetComponentsInChildren<Image>(), i => i.gameObject.activeSelf);
            TestGame.RunUntil(() => display.GetComponentsInChildren<TMP_Text>().Any(t => t.gameObject.activeSelf && t.text == "+150"), "no +150 shown");
            Host.RunFrames(120);
            Assert.DoesNotContain(display.GetComponentsInChildren<Transform>(), t => t != display.transform && t.gameObject.activeSelf);
            Assert.Equal(coins + 150, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            Assert.Equal(tornados + 2, GameController.Instance.GetBoosterCount(BoosterType.Tornado));
        });
    }
}
