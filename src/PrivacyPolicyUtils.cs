using System;
using UnityEngine;

/// <summary>
/// The privacy policy notice at start. It is shown until the player has confirmed it once (kept in
/// PlayerPrefs), and always when forced (a fresh install); the game goes on after the player's OK.
/// New and returning players get their own text (Constants' PrivacyPolicy keys, sheet Predef).
/// Without the info popup the notice cannot be shown and the game goes on at once.
/// </summary>
public static class PrivacyPolicyUtils
{
    private const string ACCEPTED_KEY = "PrivacyPolicyAccepted";

    public static void TryShowPrivacyPolicy(Action onAccepted, bool force)
    {
        if (!force && PlayerPrefs.GetInt(ACCEPTED_KEY, 0) == 1)
        {
            EventHelper.SafeCall(onAccepted);
            return;
        }

        UIBasicInfoPopup popup = UIMainController.Instance.GetWindow<UIBasicInfoPopup>("BasicInfoPopup");
        if (popup == null)
        {
            Accept(onAccepted);
            return;
        }
        string body = Language.Get(force ? Constants.LOCALIZATION_KEY_PRIVACY_POLICY_BODY_NEW_USER : Constants.LOCALIZATION_KEY_PRIVACY_POLICY_BODY_OLD_USER,
            Constants.LOCALIZATION_SHEET_PREDEF);
        popup.OpenPopup(result => Accept(onAccepted), body);
    }

    private static void Accept(Action onAccepted)
    {
        PlayerPrefs.SetInt(ACCEPTED_KEY, 1);
        PlayerPrefs.Save();
        EventHelper.SafeCall(onAccepted);
    }
}
