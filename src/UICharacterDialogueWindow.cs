/*
 * Drives the cutscene dialogue panel. Text is revealed by a tween, the speaker name appears in one
 * of three slots, the accept button is bound to a caller's callback, and the skip button hands off
 * to the action manager. Dialogue objects are created from Resources on first use and cached by
 * name. They are hidden whenever the panel hides and destroyed when the window closes.
 * ShowDialogText sets the tween and the analytics flag that the accept and skip handlers read
 * later, so it must run before those buttons act.
 */
using System.Collections.Generic;
using Assets.Scripts.Cutscene;
using UnityEngine;
using TMPro;
using System;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using UnityEngine.UI;
using Action = System.Action;

public class UICharacterDialogueWindow : UIBaseWindow
{
    public Image characterImage;
    public Image secondCharacterImage;
    public Image backImage;

    public TMP_Text characterNameTextElement;
    public TMP_Text characterNameRightTextElement;
    public TMP_Text characterNameSecondRightTextElement;

    public TMP_Text dialogueTextElement;
    public TMP_Text localizationKey;
    public float delayShowText;
    /// <summary>
    /// Set by ShowDialoguePanel and cleared by HideDialoguePanel; the Escape key acts only while it
    /// is true.
    /// </summary>
    public bool IsDialoguePanelShown { get; private set; } = false;
    public GameObject goCharacterNameLeft;
    public GameObject goCharacterNameRight;
    public GameObject goCharacterNameSecondRight;
    public GameObject goAcceptButton;
    public Transform dialogueObjectsRoot;
    public UIElementBaseAnimation cutSceneAnaimtion;
    public UIElementBaseAnimation dialogueAnimation;
    private Tweener dialogueTweeneer;

    /// <summary>
    /// Copied from the last ShowDialogText call; when true, finishing or skipping that line sends
    /// an analytics event.
    /// </summary>
    private bool trackFinish;

    /// <summary>
    /// Keyed by the name used to load the object from Resources, so each name exists only once
    /// until the window closes.
    /// </summary>
    private Dictionary<string, BaseDialogueGameObject> _dialogueObjects =
        new Dictionary<string, BaseDialogueGameObject>();

    /// <summary>
    /// Name-to-prefab pairs set in the inspector, searched before the asset bundle whenever a
    /// sprite is changed.
    /// </summary>
    [SerializeField] List<stringGO> dialogueKatiesPrefabs = new List<stringGO>();
    public UIDialogueBubble DialogueBubble { get { return UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").dialogueBubble; } }

    // AcceptButtonClick action
    private System.Action _acceptButtonClick;

    protected override void CreateWindow()
    {
        base.CreateWindow();
        // Hiding immediately on creation means the panel starts hidden without playing its hide
        // animation.
        HideDialoguePanel(true);
    }

    public override void CloseWindow()
    {
        base.CloseWindow();
        HideDialoguePanel(true);
        // Destroying the cached objects means later requests reload them from Resources.
        ClearDialogueObjects();
    }

    public override void TryCloseWindowByEscapeButton()
    {
        if (IsDialoguePanelShown)
            OnSkipButtonClick();
    }

    public void OpenCutScene()
    {
        OpenWindowInQueue();
        goAcceptButton.SetActive(false);
    }

    public void ShowDialoguePanel()
    {
        dialogueAnimation.ShowElement(UIAnimationMode.Force);
        IsDialoguePanelShown = true;
    }

    public void HideCutScene()
    {
        HideDialoguePanel(true);
        this.CloseWindow();
    }

    public void HideDialoguePanel(bool immediately = false)
    {
        dialogueAnimation.HideElement(immediately ? UIAnimationMode.Force : UIAnimationMode.Animation);
        dialogueAnimation.ReturnPositionToStartValue();
        // Every cached dialogue object is told to hide along with the panel.
        HideAllDialogueObjects();
        IsDialoguePanelShown = false;
    }

    public void ShowDialogText(string characterName, string textKey, DialogueNamePosition namePosition = DialogueNamePosition.Left, bool trackFinish = false)
    {
        var character = GameController.Instance.GetCharacterByName(characterName);
        this.trackFinish = trackFinish;
        if (character != null)
        {
            DialogueBubble.Show(character, "...");
        }

        SetNameText(characterName, namePosition);
        var text = Language.Get(textKey, "Dialogues");
        text = TextUtils.ReplaceDialogueTextByUserInput(text, false);
        dialogueTextElement.text = string.Empty;

        // Reveal time grows with length at 0.04 seconds per character, so a 50-character line
        // takes 2 seconds.
        var textSpeed = text.Length * 0.04f;

        // The cast requires dialogueTextElement to be a TextMeshProUGUI; any other TMP_Text type
        // throws here.
        var textElem = (TextMeshProUGUI) dialogueTextElement;
        textElem.text = text;
        // The full text is set but hidden, and the tween raises the visible count from zero to the
        // text length.
        textElem.maxVisibleCharacters = 0;

        dialogueTweeneer = textElem.DOMaxVisibleCharacters(text.Length, textSpeed);
        dialogueTweeneer.Play();

        // The key label is visible only when cheats are enabled, but its text is always set
        // because SendAnalytics builds its event name from it.
        localizationKey.gameObject.SetActive(ResourceManager.GetGeneralSettings().IsEnableCheats);
        localizationKey.text = textKey;
    }

    public void ShowAcceptButton(System.Action acceptButtonClick)
    {
        goAcceptButton.SetActive(true);
        _acceptButtonClick = acceptButtonClick;
    }

    public void HideAcceptButton()
    {
        goAcceptButton.SetActive(false);
        _acceptButtonClick = null;
    }

    /// <summary>
    /// Without a callback the click does nothing. Otherwise, a click while the text is still typing
    /// completes the reveal, and the next click runs the callback.
    /// </summary>
    public void OnAcceptedButtonClick()
    {
        if (_acceptButtonClick != null)
        {
            if (dialogueTweeneer.IsPlaying())
            {
                dialogueTweeneer.Complete();
            }
            else
            {
                _acceptButtonClick();
                dialogueTweeneer = null;
                // HideAcceptButton clears the callback, so a further click cannot run it again.
                HideAcceptButton();
                if (trackFinish)
                    SendAnalytics();
            }
        }
    }

    public void OnSkipButtonClick()
    {
        ActionManager.Instance.SkipDialogActions();
        if (trackFinish)
            SendAnalytics();
    }

    public void PlayDialogueAnimation(string dialogueObjectName, DialogueObjectActionType type, string actionValue)
    {
        var dialogueGO = GetDialogueGO(dialogueObjectName);
        dialogueGO.DoAction(type, actionValue);
    }

    public void ChangeDialogueSprite(string dialogueObjectName, DialogueGameObjectSpriteType spriteType, string spriteName, bool isShowExplPoint)
    {
        var dialogueGO = GetDialogueGO(dialogueObjectName);
        GameObject dialogueKatiePrefab = null;
        // The loop does not stop at a match, so when names are duplicated the last entry wins.
        dialogueKatiesPrefabs.ForEach(x =>
        {
            if (x.name == spriteName)
            {
                dialogueKatiePrefab = x.prefab;
            }
       });

        // Names missing from the inspector list fall back to the DialoguePrefabs database in the
        // commonresources asset bundle.
        if(dialogueKatiePrefab==null)
        {
            PrefabDataBase db = MonoSingleton<AssetBundlesLoader>.Instance.GetResourceAsset<PrefabDataBase>("commonresources", "DialoguePrefabs", "DialoguePrefabs", "asset");
            dialogueKatiePrefab = db.GetAsset(spriteName);
        }
        dialogueGO.ChangeCharacterImage(spriteType, dialogueKatiePrefab, isShowExplPoint);
    }

    public bool IsAnimationPlaying(string dialogueObjectName)
    {
        BaseDialogueGameObject dialogueGO;
        // Returns false for an unknown name without creating the object, unlike GetDialogueGO.
        return _dialogueObjects.TryGetValue(dialogueObjectName, out dialogueGO) && dialogueGO.IsActionPlaying();
    }

    /// <summary>
    /// Editor context-menu helper: entries with an empty name take their prefab's name, so
    /// spriteName lookups can match prefab names. Entries that already have a name are left alone.
    /// </summary>
    [ContextMenu("Fill dialog Katies by prefab names")]
    void FillDialogKatiesByNames()
    {
        dialogueKatiesPrefabs.ForEach(x =>
        {
            if (string.IsNullOrEmpty(x.name) && x.prefab != null)
            {
                x.name = x.prefab.name;
            }
        });
    }

    [System.Serializable]
    class stringGO
    {
        public string name;
        public GameObject prefab;
    }


    private void SetNameText(string character, DialogueNamePosition namePosition = DialogueNamePosition.Left)
    {
        // Exactly one of the three name slots is active afterward; a value outside these three
        // cases changes nothing.
        switch (namePosition)
        {
            case DialogueNamePosition.Left:
                characterNameTextElement.text = GetLocalizedCharacterName(character);
                goCharacterNameLeft.SetActive(true);
                goCharacterNameRight.SetActive(false);
                goCharacterNameSecondRight.SetActive(false);
                break;
            case DialogueNamePosition.Right:
                characterNameRightTextElement.text = GetLocalizedCharacterName(character);
                goCharacterNameLeft.SetActive(false);
                goCharacterNameRight.SetActive(true);
                goCharacterNameSecondRight.SetActive(false);
                break;
            case DialogueNamePosition.SecondRight:
                characterNameSecondRightTextElement.text = GetLocalizedCharacterName(character);
                goCharacterNameLeft.SetActive(false);
                goCharacterNameRight.SetActive(false);
                goCharacterNameSecondRight.SetActive(true);
                break;
        }
    }

    private string GetLocalizedCharacterName(string character)
    {
        // Example: the character "Farmer" looks up the key "CharacterName.Farmer" in the Dialogues
        // table.
        return Language.Get(string.Format("CharacterName.{0}", character), "Dialogues");
    }

    private BaseDialogueGameObject GetDialogueGO(string dialogueObjectName)
    {
        if (!_dialogueObjects.ContainsKey(dialogueObjectName))
        {
            CreateDialogueGO(dialogueObjectName);
        }
        return _dialogueObjects[dialogueObjectName];
    }

    private void CreateDialogueGO(string dialogueObjectName)
    {
        var dialogueObject = Resources.Load<GameObject>("DialogueGO/" + dialogueObjectName);
        var dialogueGO = Instantiate(dialogueObject).GetComponent<BaseDialogueGameObject>();
        // Passing false keeps the prefab's local position, rotation and scale under the root
        // instead of preserving its world placement.
        dialogueGO.transform.SetParent(dialogueObjectsRoot, false);
        _dialogueObjects.Add(dialogueObjectName, dialogueGO);
        SetRootDirty();
    }

    private void SetRootDirty()
    {
        // Toggling the root off and on makes Unity run OnDisable and then OnEnable on the active
        // components beneath it, including the new child.
        dialogueObjectsRoot.gameObject.SetActive(false);
        dialogueObjectsRoot.gameObject.SetActive(true);
    }

    private void HideAllDialogueObjects()
    {
        foreach (var dialogueGO in _dialogueObjects.Values)
        {
            dialogueGO.DoAction(DialogueObjectActionType.Hide, string.Empty);
        }
    }

    private void ClearDialogueObjects()
    {
        foreach (var dialogueGO in _dialogueObjects.Values)
        {
            Destroy(dialogueGO.gameObject);
        }

        _dialogueObjects.Clear();
    }

    private void SendAnalytics()
    {
        if (MonoSingleton<RanchoBlastAnalytics.RanchoBlastAnalyticsController>.HasInstance)
        {
            // Example: the key "Intro_01" sends the event "dialog_Intro_01_finish".
            MonoSingleton<RanchoBlastAnalytics.RanchoBlastAnalyticsController>.Instance.TrackTutorialSequenceEventNEW(string.Format("dialog_{0}_finish", localizationKey.text));
        }
    }
}
