/*
 * Shows one animated, localized text at a time by cloning a hidden template under the template's
 * own parent, destroying any earlier clone first. When the current language is KO or ID, the shell
 * is moved down by 50 units the first time it appears, and its earlier position is stored. When
 * another language is active, the stored position is put back. Disappear only affects the clone
 * made by the latest Appear.
 */
using UnityEngine;

namespace Assets.Scripts.UI.Utils
{
	public class LocalizedAnimatedTextShell : MonoBehaviour
	{
		[SerializeField]
		private LocalizedAnimatedText _template;
		private LocalizedAnimatedText _currentAnimatedText;

		private Vector2 originalRectTransform;
		private RectTransform rectTransform;

		private void Awake()
		{
			// The template stays hidden so that only the clones are ever seen.
			_template.gameObject.SetActive(false);
		}

		public void Appear(string text)
		{
			gameObject.SetActive(true);
			if (Language.CurrentLanguage() == LanguageCode.KO || Language.CurrentLanguage() == LanguageCode.ID) 
			{
				// A non-null rectTransform also means the 50-unit offset is already applied.
				// Because of this, calling Appear repeatedly does not keep moving the shell down.
				if (rectTransform == null) 
				{
					rectTransform = gameObject.GetComponent<RectTransform> ();
					originalRectTransform = rectTransform.anchoredPosition;
					rectTransform.anchoredPosition = new Vector2 (rectTransform.anchoredPosition.x, (rectTransform.anchoredPosition.y - (50f)));
				}
			} 
			else 
			{
				if (rectTransform != null) 
				{
					// Clearing rectTransform lets a later switch back to KO or ID store the
					// position again and shift from it.
					rectTransform.anchoredPosition = originalRectTransform;
					rectTransform = null;
					originalRectTransform = new Vector2 ();
				}
			}
			if (_currentAnimatedText)
			{
				Destroy(_currentAnimatedText.gameObject);
			}
			_currentAnimatedText = Instantiate(_template, _template.transform.parent);
			_currentAnimatedText.Text = text;
			_currentAnimatedText.Appear();
		}

		public void Disappear()
		{
			if (_currentAnimatedText)
			{
				_currentAnimatedText.Disappear();
			}
		}
	}
}
