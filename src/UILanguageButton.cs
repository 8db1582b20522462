/*
 * Language choice button with a mark that shows whether it is active. Setting languageCode
 * restyles the label. A code found in the scriptable object's languageTextStyles gets the asian
 * font asset and its material. Any other code gets each default text style applied in turn.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class UILanguageButton : MonoBehaviour
{
	[SerializeField] private TextStyleLocalized textStylesSO;
	[SerializeField] private TMP_FontAsset asianFontAsset;
	public Image FlagImage;
	public TextMeshProUGUI Text;
	public Button ToggleBtn;
	public GameObject mark;
    private bool active;
	[SerializeField]
	private LanguageCode _languageCode;

	public bool Active
    {
        get { return active; }
        set
        {
            active = value;
            mark.SetActive(active);
        }
    }

	public LanguageCode languageCode
	{
		get { return _languageCode; }
		set 
		{
			_languageCode = value;
			ApplyFontStyle();
		}
	}

	void ApplyFontStyle() 
	{
		foreach(TextStyleLocalized.LanguageTextStyles ls in textStylesSO.languageTextStyles)
		{
			if(ls.languageCode == languageCode)
			{
				ApplyAsianFont();
				Text.ForceMeshUpdate();
				return;
			}
		}
		for(int i = 0; i < textStylesSO.defaultTextStyles.Length; i++)
		{
			if(textStylesSO.defaultTextStyles == null)
			{
				continue;
			}
			textStylesSO.defaultTextStyles[i].ApplyStyle(Text);
		}
	}

	void ApplyAsianFont() 
	{
		Text.font = asianFontAsset;
		if(asianFontAsset.material != null)
		{
			Text.fontMaterial = asianFontAsset.material;
			// When the font asset's material texture differs from its atlas, the material is
			// pointed at the atlas. This changes the asset's material itself.
			if(asianFontAsset.material.mainTexture != asianFontAsset.atlas)
			{
				asianFontAsset.material.mainTexture = asianFontAsset.atlas;
			}
		}
	}

	public void OnDestroy()
	{
		// Removes the click listeners, such as the one the language menu adds, when the button is
		// destroyed.
		ToggleBtn.onClick.RemoveAllListeners();
	}
}
