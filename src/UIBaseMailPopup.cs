/*
 * Popup that shows a Mail. OpenMailPopup fills the texts and the coin cost from the mail through
 * SetMail, then opens the popup with the caller's callback. Closing clears the mail and reports
 * Accepted to that callback.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UIBaseMailPopup : UIPopupWindow
{
    public Image mailImage;
    public TMPro.TMP_Text titleTextElement;
    public TMPro.TMP_Text[] textElements;
    public TMPro.TMP_Text buttonTextElement;
    public GameObject goCost;
    public TMPro.TMP_Text costTextElement;
    public TMPro.TMP_Text currencyNumber;
    
    protected Mail _mail;

    public override void CloseWindow()
    {
        // The callback always gets Accepted, however the window was closed.
        _mail = null;

        if (_callback != null)
        {
            _callback(new PopupCallbackParameters { CallbackType = PopupCallbackType.Accepted });
            // Clearing it means a later CloseWindow call does not fire the callback a second time.
            _callback = null;
        }
        
        base.CloseWindow();
    }

    public virtual void OpenMailPopup(Mail mail, Action<PopupCallbackParameters> callback = null)
    {
	    SetMail(mail);
        OpenPopup(callback);
    }

    protected virtual void SetMail(Mail mail)
    {
        _mail = mail;
        for (int i = 0; i < textElements.Length; i++)
        {
            // Element i uses key "<MailTextKey>.i", so with key "welcome" the elements read
            // "welcome.0", "welcome.1" and so on from the "Mails" category. A missing key blanks
            // the element, so text from an earlier mail does not stay on screen.
            var textId = string.Format("{0}.{1}", _mail.MailTextKey, i);
            if (Language.Has(textId, "Mails"))
            {
                string mailText = Language.Get(textId, "Mails");
                textElements[i].text = TextUtils.ReplaceDialogueTextByUserInput(mailText, false);
            }
            else
            {
                textElements[i].text = string.Empty;
            }
        }

        if (buttonTextElement != null)
        {
            buttonTextElement.text = Language.Get(_mail.ButtonTextKey, "Mails");
        }

        if (goCost != null)
        {
            // Only the first coin reward is shown. Its amount goes to both the cost text and the
            // currency number.
            CoinsMailReward coin = _mail.Rewards.FirstOrDefault(x => x is CoinsMailReward) as CoinsMailReward;
            if (coin != null)
            {
                goCost.SetActive(true);

                if (costTextElement != null)
                {
                    costTextElement.gameObject.SetActive(true);
                    costTextElement.text = coin.Coins.ToString();
                }

                if (currencyNumber != null)
                {
                    currencyNumber.text = coin.Coins.ToString();
                }
            }
            else
            {
                // Without a coin reward the cost block and its text are hidden.
                goCost.SetActive(false);

                if (costTextElement != null)
                {
                    costTextElement.gameObject.SetActive(false);
                }
            }
        }
   }
}
