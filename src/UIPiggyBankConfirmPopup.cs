/*
 * Popup asking the player to confirm a piggy bank purchase: on opening it fills the text from the
 * event item's confirm string, and its two button actions close it with an Accepted or Denied
 * callback.
 */
using PiggyBank;
using UnityEngine;
using UnityEngine.UI;

public class UIPiggyBankConfirmPopup : UIEventWindow
{
	protected PiggyBankEventItem m_PiggyBankEventItem;
	protected PiggyBankBuyIapEventPart m_PiggyBankBuyIapPart;

	[SerializeField] protected TMPro.TMP_Text m_ConfirmText;
	[SerializeField] protected Button m_ContinueButton;
	[SerializeField] protected Button m_CloseButton;

	public override void Init(SpecialEventItem item)
	{
		base.Init(item);
		m_PiggyBankEventItem = (PiggyBankEventItem) item;
	}

	public override void OpenWindow()
	{
		base.OpenWindow();
		// When the piggy bank is full the close button is hidden, leaving only the continue path.
		m_CloseButton.gameObject.SetActive(!m_PiggyBankEventItem.IsFull);
		m_ConfirmText.text = m_PiggyBankEventItem.GetConfirm();
	}

	public void OnDenyButtonAction()
	{
		CloseWindow(new PopupCallbackParameters() { CallbackType = PopupCallbackType.Denied });
	}

	public void OnConfirmButtonAction()
	{
		CloseWindow(new PopupCallbackParameters() { CallbackType = PopupCallbackType.Accepted });
	}

}
