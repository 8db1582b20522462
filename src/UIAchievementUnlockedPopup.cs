/*
 * Popup shown when an achievement unlocks. SetData loads the icon from the UI bundle and sets the
 * localized title. OpenWindow plays the opening animation and pauses the main character's AI. The
 * opening hides every part, fades the panel in, reveals the elements, fires confetti after a short
 * delay and, after 0.75 s, allows the player to continue. OnContinueClick resumes the AI and, once
 * continuing is allowed, fades the panel out and closes it with Accepted; EditMode replays the
 * opening each time the object is enabled.
 */
using System.Collections;
using Assets.Scripts.UI.Utils;
using Assets.Scripts.Utilities;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class UIAchievementUnlockedPopup : UIPopupWindow
{
    public Image IconImage;
    public TMP_Text AchievementTitleText;

    /// <summary>
    /// False while either animation plays; it becomes true only after the opening has run for 0.75
    /// s, and it gates the close.
    /// </summary>
    bool _ableToContinue = false;

    [Header("Animation")]
    public LocalizedAnimatedTextShell TitleText;
    public OpeningTweeningSettings OpeningTweening;
    public Image Background;
    public CanvasGroup FullCanvasGroup;
    public CanvasGroup HighlightGroup;
    public CanvasGroup IconGroup;
    public UIAppearingElement IconGroupElement;
    public UIAppearingElement BottomTextGroupElement;
    public UIAppearingElement TapToContinueElement;
    public ParticleSystem ConfettiBlast;

    [Header("Testing")]
    public bool EditMode;

    protected override void CreateWindow()
    {
        base.CreateWindow();

        InitForAnimation();
    }

    void OnEnable()
    {
        if (EditMode)
        {
            StartCoroutine(OpeningRoutine());
        }
    }

    /// <summary>
    /// The icon path is built from the icon name; for example, IconName "Gold" loads
    /// ".../AchievementsIcons/Gold.png". The title key is "&lt;Id&gt;.Title" in the "Achievments"
    /// table. Returns this so the call can be chained.
    /// </summary>
    public UIAchievementUnlockedPopup SetData(Achievements.Achievement achievement)
    {
        IconImage.sprite =
            MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAsset<Sprite>("uibundle", string.Format("Assets/Prefabs/ResBundles/UI/AchievementsIcons/{0}.png", achievement.Data.IconName));


        AchievementTitleText.text = Language.Get(string.Format("{0}.Title", achievement.Id), "Achievments");

        return this;
    }

    public override void OpenWindow()
    {
        base.OpenWindow();

        StartCoroutine(OpeningRoutine());

        MonoSingleton<GameController>.Instance.PauseMainCharacterAI(true);
    }

    /// <summary>
    /// The AI is resumed on every click, including one ignored because the opening is still
    /// playing.
    /// </summary>
    public void OnContinueClick()
    {
        if (_ableToContinue)
        { 
            StartCoroutine(ContinueRoutine());
        }

        MonoSingleton<GameController>.Instance.PauseMainCharacterAI(false);
    }

    IEnumerator ContinueRoutine()
    {
        yield return ContinueAnimationRoutine();

        CloseWindow(new PopupCallbackParameters() { CallbackType = PopupCallbackType.Accepted });
    }

    void InitForAnimation()
    {
    }

    /// <summary>
    /// Resets every element to hidden before fading in, so reopening the popup replays the
    /// animation from the start.
    /// </summary>
    IEnumerator OpeningRoutine()
    {
        _ableToContinue = false;

        HighlightGroup.gameObject.SetActive(false);
        // Alpha is zeroed before the group is shown, so its later fade starts from fully
        // transparent.
        HighlightGroup.alpha = 0;
        IconGroupElement.gameObject.SetActive(false);
        BottomTextGroupElement.gameObject.SetActive(false);
        TapToContinueElement.gameObject.SetActive(false);

        ConfettiBlast.Stop();

        FullCanvasGroup.alpha = 0;

        if (MonoSingleton<AudioManager>.HasInstance)
        {
            MonoSingleton<AudioManager>.Instance.PlayUISound("ui_achieve_bar", 1f);
        }

        FullCanvasGroup.DOFade(1, 0.35f);
        TitleText.gameObject.SetActive(false);

        HighlightGroup.gameObject.SetActive(true);
        HighlightGroup.DOFade(1, 0.7f);

        IconGroupElement.Appear();
        BottomTextGroupElement.Appear();
        TapToContinueElement.Appear();
        float blastDelay = 0.3f;
        
        // Confetti starts 0.3 s after the fades begin, without holding up this coroutine.
        this.After(blastDelay, () => { ConfettiBlast.Play();});


        TitleText.Appear(Language.Get("AchievementUnlocked", "Common"));

        yield return new WaitForSeconds(0.75f);

        _ableToContinue = true;
    }

    /// <summary>
    /// Blocks further clicks, plays the closing sound and waits for the full 0.5 s fade, so the
    /// window closes only once it is invisible.
    /// </summary>
    IEnumerator ContinueAnimationRoutine()
    {
        _ableToContinue = false;
        float hideDur = 0.5f;

        MonoSingleton<AudioManager>.Instance.PlayUISound("ui_achieve_goblet", 1f);

        FullCanvasGroup.DOFade(0, hideDur);


        yield return new WaitForSeconds(hideDur);
    }
   
    [System.Serializable]
    public class OpeningTweeningSettings
    {
        public float TitleAppearanceInterval = 0.1f;
    }
}
