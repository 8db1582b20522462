/*
 * Language menu. Start turns Language.languageFilter into code strings and clones one button per
 * language in the same order, so a button's index is also its index into _languages. A click marks
 * only that button active, switches the language and relocalizes active UI. When a switch is
 * aborted, the marks are recomputed from the current language.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;
using DG.Tweening;

public class UIChangeLanguageMenu : MonoBehaviour
{
    [SerializeField]
	private GameObject _languageBtnTmplate;
	    
    private string[] _languages;

    private List<UILanguageButton> _buttons;

    void Start()
    {
        // This array is indexed by the click handlers created in CreateButtons, so it must stay in
        // filter order.
        _languages = Language.languageFilter.ConvertAll(x => x.ToString()).ToArray();

        CreateButtons();
        Language.OnAbortSwitch += UpdateLanguageButtons;
    }
	    
	void OnDestroy ()
	{
		Language.OnAbortSwitch -= UpdateLanguageButtons;
	}

	public void CloseWindow()
	{
	    gameObject.SetActive(false);
	}

	public void ShowWindow()
	{
	    gameObject.SetActive(true);
	}

    public void SwitchLanguage(int languageIndex)
    {
        for (var i = 0; i < _buttons.Count; i++)
        {
            _buttons[i].Active = i == languageIndex;
        }

        Language.SwitchLanguage(_languages[languageIndex]);
        
        UIMainController.LocalizeActiveObjects();
    }

    void CreateButtons()
    {
        _buttons = new List<UILanguageButton>();
        // The initial mark comes from the language last stored in PlayerPrefs under
        // M2H_lastLanguage.
        var lastLang = PlayerPrefs.GetString("M2H_lastLanguage", string.Empty);
        var curLanguage = LocalizationSettings.GetLanguageEnum(lastLang);

        var langIndex = 0;
        foreach (var lang in Language.languageFilter)
        {
            var tr = InstantiateExtension.InstantiateClone<Transform>(_languageBtnTmplate, _languageBtnTmplate.GetComponent<Transform>(), Sibling.SetAsLastSibling);
            var languageButton = tr.GetComponent<UILanguageButton>();
            languageButton.Text.text = Language.GetNativeNameOfLanguege(lang);
            // The counter is copied per iteration so each lambda captures its own index. Capturing
            // langIndex directly would give every button the final count.
            int tempLangIndex = langIndex;
            languageButton.ToggleBtn.onClick.AddListener(() => SwitchLanguage(tempLangIndex));
            languageButton.Active = curLanguage == lang;
            languageButton.languageCode = lang;

            // Languages in the filter but not in availLanguages still get a button, shown but not
            // clickable.
            if(!availLanguages.Contains(lang.ToString()))
            {
                languageButton.ToggleBtn.interactable = false;
            }

            langIndex++;
            _buttons.Add(languageButton);
        }

        // The template is hidden after cloning, so only the clones remain visible.
        _languageBtnTmplate.SetActive(false);
    }

    void UpdateLanguageButtons()
    {
        for (var i = 0; i < _buttons.Count; i++)
        {
            _buttons[i].Active = _buttons[i].languageCode == Language.CurrentLanguage();
        }
    }

	public static List<string> availLanguages = new List<string>()
	{
		"RU", "EN", "ZH_CN", "FR", "DE", "IT", "ES", "ZH_TW", "ID", "KO", "JA", "TR", "NO", "PT_BR"
	};
}
