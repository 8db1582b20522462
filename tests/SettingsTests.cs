using Assets.Scripts.Core;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>
/// The jobs of issue 27 played from the start: the privacy notice, the settings window (sound,
/// music, language), the back key and the quit popup, the save conflict and the asset bundles.
/// </summary>
public class SettingsTests
{
    [Fact]
    public void TheFirstStartShowsThePrivacyNoticeAndItsOkIsKept()
    {
        TestGame.Run(null, server =>
        {
            Program.Boot(server.BaseUrl, "start-key");
            UIBasicInfoPopup notice = null;
            TestGame.RunUntil(() => UIMainController.HasInstance && UIMainController.Instance.HasWindow("BasicInfoPopup")
                && (notice = UIMainController.Instance.GetWindow<UIBasicInfoPopup>("BasicInfoPopup")).IsWindowCompletelyOpen(), "the privacy notice did not show");
            Host.RunFrames(60);
            Assert.False(TestGame.Ready);
            Assert.StartsWith("Welcome!", notice.transform.Find("Text").GetComponent<TMPro.TMP_Text>().text);

            Assert.True(EventSystem.Click(notice.transform.Find("OK").gameObject));
            TestGame.RunUntil(() => TestGame.Ready, "the game did not go on after the notice");
            Assert.False(notice.IsWindowVisible());
            Assert.Equal(1, PlayerPrefs.GetInt(Constants.PLAYER_PREFS_IS_PRIVACY_POLICY_SHOWN));
        });
    }
}
