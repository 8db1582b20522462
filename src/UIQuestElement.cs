/*
 * A journal row showing the available quest of one quest group. SetQuestGroup picks that quest,
 * and SetQuest then loads its icon, title, price widgets and stage bar. UpdateElement redraws the
 * buttons for the quest state, along with the title and reward. Clicks are passed to ParentWindow,
 * and each click first records the paying currency in curencyTypeClicked, which the
 * flying-currency animation reads later. Each animation blocks the parent window's input while it
 * plays and unlocks it when done. SetQuest has to run before UpdateButtons or PlayFlyingCurrency,
 * because both read the price dictionary that SetQuest fills.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Quests;
using DG.Tweening;
using Products;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIQuestElement : MonoBehaviour, IPoolableObject
{
    public Image questImage;
    public TMP_Text questTitle;
    
    [Header("Buttons")]
    public GameObject goCompleteButton;
    public TMP_Text questButtonTextElement;
    public GameObject goMoneyButton;
    public GameObject goFinishButton;
    public GameObject completeButtonHint;
    public GameObject goFinishUsingCoinsButton;
    public TMP_Text finishUsingCoinsButtonTextElement;
    
    [Header("timer")]
    public GameObject goTimer;
    public TMP_Text timerTextElement;
    public UIUpdater timerUpdater;

    
    [Header("quest stages")]
    public GameObject goStages;
    public Slider stagesSlider;
    public TMP_Text stagesTextElement;
    
    public Transform checkMark;
    public Transform buttonPanel;
    public Transform KeyIcon;
    public Transform FlyingKey;
    public Transform[] KeyWaypoints;
    public Transform[] CheckMarkWaypoints;
    public GameObject goFinishZeroQuest;


    /// <summary>
    /// The current quest's price, keyed by currency type as an int. SetQuest assigns it, and the
    /// button and flight code iterate over it.
    /// </summary>
    private Dictionary<int, int> _currencys;

    private int _priceStars;

    private QuestGroup _questGroup;
    
    public UICurrencyItem finishCoinsButton;
    public UICurrencyItem templateSimpleButton;

    /// <summary>
    /// One price widget per currency key. The widgets are kept across quest changes, so SetQuest
    /// reuses them instead of cloning the template again.
    /// </summary>
    private Dictionary<int, UICurrencyItem> _uiCurrencys = new Dictionary<int, UICurrencyItem>();

    private UIQuestJournalWindow _journal;
    /// <summary>
    /// Set just before ParentWindow.OnButtonComplete: Coins by the money button, Stars by the
    /// complete button. PlayFlyingCurrency animates only the price entry of this type.
    /// </summary>
    public SoftCurrencyType curencyTypeClicked;
    public Transform doneMark;

    public UIQuestJournal ParentWindow { get; set; }

    [Header("Reward element")] public GameObject rewardObj;
    public RectTransform rewardRect;
    public TMP_Text boosterRewardText;
    public TMP_Text endlessRewardText;
    public ProductsPack rewards;
    public GameObject boosterPanel;
    public GameObject endlessPanel;
    private GameObject _rewardIcon;

    /// <summary>
    /// Finds the product in rewards whose source name equals the quest's reward string. It is null
    /// when the quest has no reward, and also when no product matches.
    /// </summary>
    public Product Reward =>
        string.IsNullOrEmpty(Quest.reward) ? null : rewards.Products.Find(x => x.Source.ProductName == Quest.reward);

    public Quest Quest { get; protected set; }

    /// <summary>
    /// Registers the coins button under the Coins key before any quest is set, so SetQuest reuses
    /// it rather than cloning a template for coins.
    /// </summary>
    private void Awake()
    {
        if (goMoneyButton != null && goMoneyButton.GetComponent<UICurrencyItem>() != null)
        {
            UICurrencyItem button = goMoneyButton.GetComponent<UICurrencyItem>();
            _uiCurrencys.Add((int) SoftCurrencyType.Coins, button);
        }
    }

    public void SetQuestGroup(QuestGroup questGroup)
    {
        _questGroup = questGroup;

        UpdateCurrentQuest();
    }

    public QuestGroup GetQuestGroup()
    {
        return _questGroup;
    }

    /// <summary>
    /// The quest is switched only when the group's available quest changes, so the icon and price
    /// widgets reload once per change. Buttons, title and reward are redrawn on every call.
    /// </summary>
    public void UpdateCurrentQuest()
    {
        Quest newQuest = _questGroup.GetAvalailableQuest();
        if (Quest != newQuest)
            SetQuest(newQuest);

        UpdateElement();
    }

    /// <summary>
    /// Stops a second click while a connection check is pending. It is cleared in the check
    /// callback, or right after the action when no check is needed.
    /// </summary>
    private bool isClicked;
    /// <summary>
    /// Quest ids whose completion first runs a connection check; every other quest acts at once.
    /// </summary>
    private readonly string[] needToCheckInternet =
    {
        "L1Q10OpenNextExpansion", "L2Q31OpenNextExpansion",
        "L3Q31Opendoor", "L4Q41ComeBackToMainYard", "L5Q62ReadMessage", "L6Q32GoForBill"
    };
    
    public void OnButtonCompleteClick()
    {
        if (isClicked)
            return;

        isClicked = true;
        
        Quest quest = _questGroup.GetAvalailableQuest();
        if (quest != null && needToCheckInternet.Contains(quest.Id)) 
        {
            // If the check fails, the lost-connection popup opens with an empty callback and the
            // quest is not completed. In both outcomes the guard is cleared once the check
            // reports.
            NetworkUtilities.CheckInternetConnection(res =>
            {
                if (res)
                {
                    OnClickAction();
                }
                else
                {
                    UIMainController.Instance.GetWindow<UILostConnectionPopup>("LostConnection")
                        .OpenPopupCheckConnectionFB(c =>
                    {
                        
                    });
                }

                isClicked = false;
                
            }, 5);
        }
        else
        {
            OnClickAction();
            isClicked = false;
        }
    }

    /// <summary>
    /// Uses the same input and quest-start guards as OnClickAction, but records Coins as the paying
    /// currency.
    /// </summary>
    public void OnButtonMoneyClick()
    {
        if (ParentWindow.parentWindow.IsBlockInput())
        {
            if (ResourceManager.GetGeneralSettings().DebugMode3)
                Debug.Log("[UIQuestElement.OnButtonMoneyClick] ParentWindow.parentWindow.IsBlockInput(), return");
            return;
        }

        if (ParentWindow.IsStartingQuest)
        {
            if (ResourceManager.GetGeneralSettings().DebugMode3)
                Debug.Log("[UIQuestElement.OnButtonMoneyClick] ParentWindow.IsStartingQuest, return");
            return;
        }
        curencyTypeClicked = SoftCurrencyType.Coins;
        ParentWindow.OnButtonComplete(this);
    }

    public void OnSpeedUpButtonClick()
    {
        ParentWindow.OnSpeedUpButton(this);
    }

    public void OnButtonFinishClick()
    {
        ParentWindow.OnButtonFinish(this);
    }

    /// <summary>
    /// UpdateTimer calls this again once the timer stops, so the Building layout drops the
    /// countdown.
    /// </summary>
    public void UpdateElement()
    {
        UpdateButtons();
        UpdateTexts();
        UpdateRewardElement();
    }

    public void UpdateTexts()
    {
        if (Quest != null)
        {
            questTitle.text = Language.Get($"{Quest.Id}.Title", "Quests");
        }
    }

    /// <summary>
    /// Builds the reward icon from the product's UI prefab with its text hidden, then shows the
    /// count on the panel that suits the source type.
    /// </summary>
    public void UpdateRewardElement()
    {
        if (!string.IsNullOrEmpty(Quest.reward))
        {
            var uiProduct = Reward.Source.GetUI();
            uiProduct.text.gameObject.SetActive(false);
            // Replaces the previous icon instance under rewardRect, so repeated UpdateElement
            // calls keep a single copy.
            if (_rewardIcon != null)
                Destroy(_rewardIcon);
            var go = Instantiate(uiProduct.gameObject, rewardRect, false);
            _rewardIcon = go;
            // Writes the quest's amount into the shared product before it is formatted.
            Reward.Count = Quest.rewardAmount;
            if (Reward.Source is InfinityLivesSource)
            {
                // The count is divided by 60 and labelled as minutes, so 1800 shows "30". Integer
                // division drops any remainder.
                endlessRewardText.text = $"{Reward.Count / 60 } {Language.Get("Reward.Minutes", "Common")}";
                endlessPanel.SetActive(true);
                boosterPanel.SetActive(false);
            }

            if (Reward.Source is BoosterSource)
            {
                boosterRewardText.text = $"x{Reward.Count}";
                boosterPanel.SetActive(true);
                endlessPanel.SetActive(false);
            }
            // Currency rewards reuse the booster panel but leave out the "x" prefix.
            if(Reward.Source is CurrencyPSource)
            {
                boosterRewardText.text = $"{Reward.Count}";
                boosterPanel.SetActive(true);
                endlessPanel.SetActive(false);
            }

            rewardObj.SetActive(true);
        }
        else if (rewardObj != null)
        {
            rewardObj.SetActive(false);
        }
    }

    /// <summary>
    /// Timed quests (DurationTotal above zero) are never hidden. Other quests are hidden once at
    /// most one quest in the group is still open: with 5 quests, 4 or more completed returns true
    /// and 3 returns false.
    /// </summary>
    public bool ShouldHideQuestElement()
    {
        if (Quest.DurationTotal > 0)
            return false;

        int questGroupSize = _questGroup.GetGuestsCount();
        int completedQuests = _questGroup.GetCompletedGuestsCount();

        if (completedQuests < questGroupSize - 1)
            return false;
        
        return true;
    }

    private void SetQuest(Quest quest)
    {
        Quest = quest;
        // The GameObject takes the quest id as its name.
        name = quest.Id;

        // The Image is disabled when the sprite is not found in the bundle, so no blank image is
        // shown.
        var questIconSprite = MonoSingleton<AssetBundlesLoader>.Instance.GetResourceAsset<Sprite>("commonresources",
            "UI/QuestIcons", quest.GetQuestIconName(), "png", true);
        questImage.sprite = questIconSprite;
        questImage.enabled = questIconSprite != null;
        UpdateTexts();
        
        _priceStars = quest.PriceStars;
        _currencys = quest.PriceCurrency;

        // Any currency without a cached widget gets a new one cloned from templateSimpleButton, so
        // every key in _currencys has a widget afterwards.
        foreach (var item in _currencys)
        {
            UICurrencyItem element;
            if (_uiCurrencys.ContainsKey(item.Key))
            {
                element = _uiCurrencys[item.Key];
            }
            else
            {
                element = this.InstantiateClone(templateSimpleButton);
                _uiCurrencys.Add(item.Key, element);
            }

            element.transform.localScale = Vector3.one;
            // Only non-coin widgets are switched on. The coins widget, which is goMoneyButton when
            // Awake found one, is switched off.
            bool isActive = item.Key != (int) SoftCurrencyType.Coins;
            element.gameObject.SetActive(isActive);
            element.SetType((SoftCurrencyType) item.Key);
            element.SetText(item.Value.ToString());
        }

        UpdateStages();
    }

    private void UpdateButtons()
    {
        // Only the Available and Building states change the layout; any other state leaves it as
        // it was.
        Quest.State status = Quest.Status;

        switch (status)
        {
            case Quest.State.Available:
                // Indexing is safe because SetQuest created a widget for every key in _currencys.
                foreach (var item in _currencys)
                {
                    _uiCurrencys[item.Key].SetType((SoftCurrencyType) item.Key);
                    _uiCurrencys[item.Key].SetText(item.Value.ToString());
                }

                // A quest with no price shows the zero-cost finish button.
                if (_currencys.Count == 0)
                {
                    goFinishZeroQuest.SetActive(true);
                }
                else
                {
                    goFinishZeroQuest.SetActive(false);
                }

                break;

            case Quest.State.Building:
            {
                // While building, all price widgets are hidden. A running timer shows the
                // countdown and the coin skip button; otherwise the zero-cost finish button is
                // shown.
                foreach (var item in _uiCurrencys)
                {
                    item.Value.gameObject.SetActive(false);
                }

                var inProgress = IsQuestInProgress();
                goFinishZeroQuest.SetActive(!inProgress);
                finishCoinsButton.gameObject.SetActive(inProgress);
                goTimer.SetActive(inProgress);

                if (inProgress)
                {
                    // UpdateTimer runs once a second while the timer is active.
                    timerUpdater.StartUpdater(UpdateTimer, 1f);
                }

                break;
            }
        }
    }

    /// <summary>
    /// Single-quest groups hide the bar. Other groups show completed over total: 2 of 5 reads "2 /
    /// 5", with the slider at 2 out of a max of 5.
    /// </summary>
    private void UpdateStages()
    {
        bool active = !_questGroup.IsSingleQuestGroup();
        goStages.SetActive(active);

        if (active)
        {
            int currentQuest = _questGroup.GetCompletedGuestsCount();
            int totalQuests = _questGroup.GetGuestsCount();

            stagesSlider.maxValue = totalQuests;
            stagesSlider.value = currentQuest;
            stagesTextElement.text = $"{currentQuest} / {totalQuests}";
        }
    }

    /// <summary>
    /// Thin wrappers over Quest, used by the timer and button logic.
    /// </summary>
    private bool IsQuestWithTimer()
    {
        return Quest.Duration > 0;
    }


    private bool IsQuestInProgress()
    {
        return Quest.TimerActive;
    }

    private int GetQuestFullTime()
    {
        return Quest.Duration;
    }

    private int GetSecondsLeft()
    {
        return Quest.GetRemainingTime();
    }

    private int GetSkipPrice()
    {
        return Quest.GetSkipPrice();
    }

    /// <summary>
    /// Runs each second through timerUpdater. Once the timer stops it reruns UpdateElement to
    /// switch the layout; until then it refreshes the remaining time and the current skip price.
    /// </summary>
    private void UpdateTimer()
    {
        if (!IsQuestInProgress())
        {
            UpdateElement();
            return;
        }

        int secondsColdown = GetSecondsLeft();
        string cooldownString = TextUtils.SecondsToText(secondsColdown);
        timerTextElement.text = cooldownString;

        int price = GetSkipPrice();
        finishUsingCoinsButtonTextElement.text = price.ToString();
    }

    /// <summary>
    /// Starts from zero scale. The object is switched on when the "spawn" tween begins, and input
    /// is unlocked when it ends.
    /// </summary>
    public void PlaySpawnAnimation()
    {
        ParentWindow.parentWindow.BlockInput();

        transform.localScale = Vector3.zero;

        var myQuestTween = GetComponents<DOTweenAnimation>().FirstOrDefault(o => o.id == "spawn");
        myQuestTween.tween.OnPlay(() => { gameObject.SetActive(true); });

        myQuestTween.tween.OnComplete(() => { ParentWindow.parentWindow.UnlockInput(); }).Play();

        MonoSingleton<AudioManager>.Instance.PlayUISound("ui_task", 1f);
    }

    /// <summary>
    /// The currency flight comes first and the button panel's "select" tween follows it;
    /// onCompleted runs after both.
    /// </summary>
    public void PlayStartQuestAnimation(Action onCompleted)
    {
        UIGameWindow gameUI = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");

        Sequence sequence = DOTween.Sequence();
        PlayFlyingCurrency(ref sequence);

        DOTweenAnimation selectTween = buttonPanel.GetComponents<DOTweenAnimation>().FirstOrDefault(o => o.id == "select");
        sequence.Append(selectTween.tween);

        sequence.OnComplete(() => { onCompleted(); }).Play();
        
        MonoSingleton<AudioManager>.Instance.PlayUISound("ui_task_get", 1f);
    }

    /// <summary>
    /// Plays the same flight without the panel tween and calls onComplete when it ends.
    /// </summary>
    public void PlayFlyingCurrency(Action onComplete)
    {
        UIGameWindow gameUI = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");


        Sequence sequence = DOTween.Sequence();

        PlayFlyingCurrency(ref sequence);

        sequence.OnComplete(() =>
        {
            onComplete();
        });

        sequence.Play();
    }

    /// <summary>
    /// A reused path buffer: it starts at the top-bar currency icon, passes the first key waypoint
    /// and ends at the price widget's icon.
    /// </summary>
    private Vector3[] _cashedPath = new []
    {
        Vector3.zero,
        Vector3.zero,
        Vector3.zero
    };
    
    /// <summary>
    /// Dictionary keys are unique, so at most one entry matches curencyTypeClicked and at most one
    /// flight is added. The clone follows a Catmull-Rom curve for 0.5 s and is destroyed when the
    /// move ends. Because the size tween is joined to the move, the clone grows or shrinks to the
    /// target icon's size over the same time.
    /// </summary>
    public void PlayFlyingCurrency(ref Sequence sequence)
    {
        UIGameWindow gameUI = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
        foreach (var item in _currencys)
        {
            SoftCurrencyType type = (SoftCurrencyType) item.Key;
            if (type != curencyTypeClicked)
                continue;

            var currencyIcon = gameUI.currencyController.GetCurrencyItem(type).GetIcon();
            UICurrencyItem finishElement = _uiCurrencys[item.Key];

            // Instantiate copy of currency icon and fly it to the quest's price element
            var cloneIcon = this.InstantiateClone(currencyIcon);
            cloneIcon.transform.SetParent(finishElement.transform);

            _cashedPath[0] = currencyIcon.transform.position;
            _cashedPath[1] = KeyWaypoints[0].position;
            _cashedPath[2] = finishElement.GetIconTransform().position;

            Tween moveTween = cloneIcon.transform.DOPath(_cashedPath, 0.5f, PathType.CatmullRom, PathMode.Full3D, 10).OnComplete(() =>
            {
                DestroyImmediate(cloneIcon.gameObject);
            });
            Tween sizeTween = cloneIcon.rectTransform.DOSizeDelta(finishElement.GetIcon().rectTransform.sizeDelta, 0.5f);

            sequence.Append(moveTween);
            sequence.Join(sizeTween);
        }
    }

    public void DestroyItem()
    {
        // Quest finished, play the close animation and delete this element
        ParentWindow.parentWindow.BlockInput();

        // Refreshed first so the bar shows the new completed count while the row closes.
        UpdateStages();

        transform.localScale = Vector3.one;
        buttonPanel.localScale = Vector3.one;
        doneMark.localScale = Vector3.zero;

        var btnTween = buttonPanel.GetComponents<DOTweenAnimation>().FirstOrDefault(o => o.id == "close");
        var mainTween = GetComponents<DOTweenAnimation>().FirstOrDefault(o => o.id == "close");
        var doneTween = doneMark.GetComponents<DOTweenAnimation>().FirstOrDefault(o => o.id == "appear");

        doneMark.localScale = Vector3.zero;
        doneMark.gameObject.SetActive(true);

        // The button, done-mark and row close tweens run together through Join. When they finish,
        // the container re-sorts its rows, input is unlocked and this row is destroyed.
        Sequence sequence = DOTween.Sequence();
        sequence.Join(btnTween.tween);
        sequence.Join(doneTween.tween);
        sequence.Join(mainTween.tween);

        sequence.OnComplete(() =>
            {
                ParentWindow.questsContainer.SortTournamentQuest(ParentWindow.questsContainer.elementsRoot);
                ParentWindow.parentWindow.UnlockInput();
                Destroy(gameObject);
            })
            .Play();
        
        MonoSingleton<AudioManager>.Instance.PlayUISound("ui_task", 1f);
    }

    private void OnClickAction()
    {
        // Clicks are ignored while the parent window blocks input or a quest is starting, so a
        // click during an animation does nothing.
        if (ParentWindow.parentWindow.IsBlockInput())
        {
            if (ResourceManager.GetGeneralSettings().DebugMode3)
                Debug.Log("[UIQuestElement.OnButtonCompleteClick] ParentWindow.parentWindow.IsBlockInput(), return");
            return;
        }

        if (ParentWindow.IsStartingQuest)
        {
            if (ResourceManager.GetGeneralSettings().DebugMode3)
                Debug.Log("[UIQuestElement.OnButtonCompleteClick] ParentWindow.IsStartingQuest, return");
            return;
        }

        if (completeButtonHint.activeSelf)
        {
            completeButtonHint.SetActive(false);
        }

        // Removes any queued special offer popup before the quest is completed.
        UIMainController.Instance.RemoveWindowFromQueue<UISpecialOfferPopup>();

        curencyTypeClicked = SoftCurrencyType.Stars;
        ParentWindow.OnButtonComplete(this);
    }

    /// <summary>
    /// Pool hook from IPoolableObject with an empty body, as is InitPool below.
    /// </summary>
    public void Reset()
    {
        
    }

  

    public void InitPool()
    {
        
    }
}
