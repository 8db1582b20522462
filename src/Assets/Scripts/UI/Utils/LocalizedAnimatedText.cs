using DG.Tweening;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.UI.Utils
{
	/// <summary>
	/// Text that pops in (scales up from zero) and, on Disappear, shrinks away and destroys itself.
	/// The caller gives it the text already in the current language.
	/// </summary>
	public class LocalizedAnimatedText : MonoBehaviour
	{
		[SerializeField]
		private TMP_Text _text;
		[SerializeField]
		private float _duration = 0.3f;

		public string Text
		{
			get { return _text.text; }
			set { _text.text = value; }
		}

		public void Appear()
		{
			gameObject.SetActive(true);
			transform.DOKill();
			transform.localScale = Vector3.zero;
			transform.DOScale(1f, _duration).SetEase(Ease.OutBack);
		}

		public void Disappear()
		{
			transform.DOKill();
			transform.DOScale(0f, _duration).SetEase(Ease.InBack).OnComplete(() => Destroy(gameObject));
		}
	}
}
