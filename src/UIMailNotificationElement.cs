/*
 * A mail icon that shows an opened envelope with a reward image when a mail carries exactly one
 * reward, and a closed envelope otherwise. A count badge appears when more than one item is
 * pending, and clicking opens the lives inbox popup.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIMailNotificationElement : MonoBehaviour
{
	[SerializeField]
	private Image[] _closedMailImages;
	[SerializeField]
	private Image[] _openedMailImages;
	[SerializeField]
	private Image _rewardImage;
	[SerializeField]
	private GameObject _countRoot;
	[SerializeField]
	private TMP_Text _countText;
	public Button button;

	private Mail _mail;
	public void SetMail(Mail mail)
	{
		_mail = mail;
		// A null mail is stored, but the icons are left as they were.
		if (mail == null)
		{
			return;
		}
		SwitchMailIcon(_mail.Rewards.Count == 1);
		if (_mail.Rewards.Count == 1)
		{
			_rewardImage.sprite = GetRewardSprite(_mail.Rewards[0]);
		}
	}

	public void SetCount(int count)
	{
		// The badge is shown only for counts above one, though its text is updated every time.
		_countRoot.SetActive(count > 1);
		_countText.text = count.ToString();
	}

	public void SwitchMailIcon(bool opened)
	{
		foreach (var image in _closedMailImages)
		{
			image.enabled = !opened;
		}
		foreach (var image in _openedMailImages)
		{
			image.enabled = opened;
		}
		_rewardImage.enabled = opened;
	}
	private Sprite GetRewardSprite(MailRewardBase reward)
	{
		SwitchMailIcon(false);
		return null;
	}
	public void OnButtonClick()
	{
		UIMainController.Instance.GetWindow<UILivesInboxPopup>("LivesInboxPopup").OpenWindow();
	}

	private void OnCloseMailPopupWindow(PopupCallbackParameters obj)
	{
	}
}
