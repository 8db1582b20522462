/*
 * Popup that shows a localized message, using DefaultLocalizationKey when no key is given.
 * OpenWindow resets the text to the default, so SetData must be called after it.
 */
using TMPro;
using UnityEngine;

public class UILockedElementPopup : UIPopupWindow
{
	public TMP_Text Text;

	public string DefaultLocalizationKey;

	public override void OpenWindow()
	{
		base.OpenWindow();
		Text.text = Language.Get(DefaultLocalizationKey);
	}

	public void SetData(string localizationKey)
	{
		if (string.IsNullOrEmpty(localizationKey))
		{
			Text.text = Language.Get(DefaultLocalizationKey);
		}
		else
		{
			Text.text = Language.Get(localizationKey);
		}
	}
}
