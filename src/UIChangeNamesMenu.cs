/*
 * Editing window for the player name and the ranch name. OnEnable fills the fields from
 * GameController user input and allows ranch editing only when a ranch name is already stored.
 * Start sets length limits and routes every keystroke through ValidateUserInputHandler and
 * UpdateSubmitNamesButton. Applying closes the window, stores the non-empty names, refreshes the
 * signboard building after a ranch name change and saves storage.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIChangeNamesMenu : MonoBehaviour
{
    [SerializeField]
    private Button _applyNamesButton;
    [SerializeField]
    private TMP_InputField _userNameInputField;
    [SerializeField]
    private TMP_InputField _ranchoNameInputField;
    private const string VALID_SYMBOLS = "a-zA-ZА-Яа-яЁёЄєЇїÄäÖöÜüẞßÀàÂâÆæÇçÉéÈèÊêËëÎîÏïÔôŒœÙùÛûÜüŸÿàèéìíòóùúÁáÉéÍíÑñÓóÚúÜü¿¿0-9_ -";
    private Regex _symbolsRegex = new Regex("^[a-zA-ZА-Яа-яЁёЄєЇїÄäÖöÜüẞßÀàÂâÆæÇçÉéÈèÊêËëÎîÏïÔôŒœÙùÛûÜüŸÿàèéìíòóùúÁáÉéÍíÑñÓóÚúÜü¿¿0-9_ -]*$");
    private Regex _firstNoSpaceRegex = new Regex("^[^ ]");
    private Regex _multipleSpaces = new Regex("[ ]{2,}");

    public Button ApplyNamesButton { get { return _applyNamesButton; } }
    public TMP_InputField UserNameInputField { get { return _userNameInputField; } }
    public TMP_InputField RanchoNameInputField { get { return _ranchoNameInputField; } }

    private void OnEnable()
    {      
        // The ranch field is editable only if a ranch_name entry already exists; otherwise its
        // text is left as it was.
        RanchoNameInputField.interactable = GameController.Instance.HasUserInput("ranch_name");
        UserNameInputField.text = GameController.Instance.GetUserInput("name");
        if (RanchoNameInputField.IsInteractable())
        {
            RanchoNameInputField.text = GameController.Instance.GetUserInput("ranch_name");
        }
    }

    void Start ()
    {
        UserNameInputField.characterLimit = 15;
        UserNameInputField.onValueChanged.AddListener(UpdateSubmitNamesButton);
        UserNameInputField.onValidateInput = ValidateUserInputHandler;

        RanchoNameInputField.characterLimit = 9;
        RanchoNameInputField.onValueChanged.AddListener(UpdateSubmitNamesButton);
        RanchoNameInputField.onValidateInput = ValidateUserInputHandler;
    }

    public void CloseWindow()
    {
        gameObject.SetActive(false);
    }

    public void ShowWindow()
    {
        gameObject.SetActive(true);
    }

    public void OnChangeNameButtonClick()
    {
        // The window closes even when both fields are empty, in which case nothing is stored or
        // saved.
        CloseWindow();
        if (!string.IsNullOrEmpty(UserNameInputField.text))
        {
            GameController.Instance.SetUserInput("name", UserNameInputField.text);
        }
        if (!string.IsNullOrEmpty(RanchoNameInputField.text))
        {
            GameController.Instance.SetUserInput("ranch_name", RanchoNameInputField.text);
            var signboard = GameController.Instance.Locations.GetBuildingByName("L1_Signboard");
            if (signboard != null)
            {
                // Sending OnLanguageSwitch through the signboard hierarchy makes any listeners
                // there refresh. DontRequireReceiver avoids an error when there are none.
                signboard.Object.gameObject.BroadcastMessage("OnLanguageSwitch", SendMessageOptions.DontRequireReceiver);
            }
        }
        if (!string.IsNullOrEmpty(UserNameInputField.text) || !string.IsNullOrEmpty(RanchoNameInputField.text))
        {
            // A single save covers both names and is skipped only when both fields are empty.
            Assets.Scripts.Core.StorageController.Instance.SaveAll();
        }
    }

    void UpdateSubmitNamesButton(string val)
    {
        // Apply is enabled when the user name is non-empty and the ranch name is either non-empty
        // or not editable. The val argument is ignored because both fields are read directly.
        var isInputFilled = !string.IsNullOrEmpty(UserNameInputField.text)
            && (!RanchoNameInputField.IsInteractable() || !string.IsNullOrEmpty(RanchoNameInputField.text));

        ApplyNamesButton.interactable = isInputFilled;
    }

    /// <summary>
    /// Tests the text as it would read after inserting ch at charIndex, and returning '\0' rejects
    /// the keystroke. For example, "Bob" plus a space at index 3 gives "Bob ", which is accepted; a
    /// second space gives "Bob  ", which is rejected; a space typed at index 0 is rejected because
    /// the result would start with a space.
    /// </summary>
    public char ValidateUserInputHandler(string text, int charIndex, char ch)
    {
        var rezult = text.Insert(charIndex, ch.ToString());

        if (!_firstNoSpaceRegex.IsMatch(rezult))
        {
            return '\0';
        }
        if (_multipleSpaces.IsMatch(rezult))
        {
            return '\0';
        }

        return ch;
    }
}
