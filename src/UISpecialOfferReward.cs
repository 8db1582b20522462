using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One reward of an offer: its icon and either "x" and the amount or a free text (a duration).
/// </summary>
public class UISpecialOfferReward : MonoBehaviour
{
	[SerializeField] private Image _icon;
	[SerializeField] private TMP_Text _text;

	public BaseReward Reward { get; set; }

	public void SetIcon(Sprite sprite)
	{
		if (_icon != null)
		{
			_icon.sprite = sprite;
		}
	}

	public void SetAmount(int amount)
	{
		SetText("x" + amount);
	}

	public void SetText(string text)
	{
		if (_text != null)
		{
			_text.text = text;
		}
	}
}
