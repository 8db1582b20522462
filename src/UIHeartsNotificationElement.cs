/*
 * A badge that shows how many heart messages are pending and is hidden when there are none.
 * Clicking it opens the lives inbox popup.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIHeartsNotificationElement : MonoBehaviour
{
	public TMP_Text heartsMessagesTextElement;

	private int _messagesCount;

	public void UpdateElement(int messagesCount)
	{
		// A count of zero or below hides the whole badge.
		if (messagesCount > 0)
		{
			gameObject.SetActive(true);
			heartsMessagesTextElement.text = messagesCount.ToString();
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

	public void OnButtonClick()
	{
		UILivesInboxPopup paper = UIMainController.Instance.GetWindow<UILivesInboxPopup>("LivesInboxPopup");
		paper.OpenWindow();	
	}
}
