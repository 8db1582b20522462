using System;
using UnityEngine;

/// <summary>
/// The privacy policy notice at start. It is shown until the player has confirmed it once (kept in
/// PlayerPrefs), and always when forced (a fresh install); the game goes on after the player's OK.
/// New and returning players get their own text (Constants' PrivacyPolicy keys, sheet Predef).
/// </summary>
public static class PrivacyPolicyUtils
{
    public static void TryShowPrivacyPolicy(Action onAccepted, bool force)
    {
        if (!force && PlayerPrefs.GetInt(Constants.PLAYER_PREFS_IS_PRIVACY_POLICY_SHOWN, 0) == 1)
        {
            EventHelper.SafeCall(onAccepted);
            return;
        }

        UIBasicInfoPopup popup = UIMainController.Instance.GetWindow<UIBasicInfoPopup>("BasicInfoPopup");
        string body = Language.Get(force ? Constants.LOCALIZATION_KEY_PRIVACY_POLICY_BODY_NEW_USER : Constants.LOCALIZATION_KEY_PRIVACY_POLICY_BODY_OLD_USER,
            Constants.LOCALIZATION_SHEET_PREDEF);
        popup.OpenPopup(result => Accept(onAccepted), body);
    }

    private static void Accept(Action onAccepted)
    {
        PlayerPrefs.SetInt(Constants.PLAYER_PREFS_IS_PRIVACY_POLICY_SHOWN, 1);
        PlayerPrefs.Save();
        EventHelper.SafeCall(onAccepted);
    }
}
