/*
 * Shows the piggy bank event popup: balance text, product price, a buy button and a progress bar
 * with a marker at each buy part's minimum value. InitElements and UpdateData take the event from
 * m_SpecialEvent and build the bar; UpdateElements runs on open and after a purchase and refreshes
 * every element. Buying goes through an internet check and the active buy part's IAP product. On
 * Authorized, coins fly to the HUD coin icon, the view refreshes and analytics are sent.
 * buyButtonPressed blocks repeat purchases until each path ends.
 */
using System.Collections;
using Piggybank = PiggyBank;
using UnityEngine;
using UnityEngine.UI;

public class UIPiggyBankPopup : UISpecialEventPopup
{
    [SerializeField]
    protected Piggybank.FlyPath m_FlyPath;

    [SerializeField]
    protected int m_MaxFlyItemsCount;

    [SerializeField]
    protected RectTransform m_Root;

    [SerializeField]
    protected float m_FlyItemDuration = 1f;

    [SerializeField]
    protected float m_FlyItemDelayDuration = 0.1f;

    [SerializeField]
    protected UIProgressBarWithCustomParts m_ProgressBar;

    public TMPro.TMP_Text coinsText;

    public TMPro.TMP_Text iapProductInfo;

    public Button buyButton;

    public GameObject cheatButton;

    /// <summary>
    /// Set only by UpdateData; UpdateElements does nothing while it is null, e.g. before
    /// InitElements or when the event is of another type.
    /// </summary>
    protected Piggybank.PiggyBankEventItem m_PiggyBankEventItem;

    protected Piggybank.PiggyBankBuyIapEventPart m_PiggyBankPart;

    private SimpleBezierMatch3FlyAnimation m_FlyObject;

    /// <summary>
    /// Balance recorded when the buy button is pressed, later reported as the coin amount in
    /// analytics.
    /// </summary>
    private int _balanceBeforeBuy;

    private bool buyButtonPressed;

    public AssetBundleGameObject flyObjectAsset;
    /// <summary>
    /// Loaded from the asset bundle on first use and cached, and every fly item is cloned from it.
    /// </summary>
    protected SimpleBezierMatch3FlyAnimation FlyObject
    {
        get
        {
            if (m_FlyObject == null)
            {
                m_FlyObject = flyObjectAsset.GetSource().GetComponent<SimpleBezierMatch3FlyAnimation>();
            }
            return m_FlyObject;
        }
    }

    public override void InitElements()
    {
        base.InitElements();

        // Cheat button visibility follows the general settings flag here and again on every
        // refresh.
        cheatButton.SetActive(ResourceManager.GetGeneralSettings().IsEnableCheats);

        UpdateData();
    }
    
    public override void OpenWindow()
    {
        base.OpenWindow();

        UpdateElements();
    }

    public override void CloseWindow()
    {
        base.CloseWindow();

        UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").ShowHUD();
    }

    [ContextMenu("UpdateElements")]
    public override void UpdateElements()
    {
        if (m_PiggyBankEventItem == null)
        {
            return;
        }

        // Если количество монет отличается в конфигах и на UI,
        // то обновляем информацию
        if (m_PiggyBankEventItem.MaxBalance != m_ProgressBar.MaxValue)
        {
            UpdateData();
        }

        base.UpdateElements();

        cheatButton.SetActive(ResourceManager.GetGeneralSettings().IsEnableCheats);

        // Fetched again on each refresh, so price and button state reflect whichever part is
        // active now.
        m_PiggyBankPart = m_PiggyBankEventItem.GetActiveBuyIapPart();

        if (descriptionText)
        {
            descriptionText.text = m_PiggyBankEventItem.GetDescription();
        }

        if (coinsText)
        {
            coinsText.text =
                m_PiggyBankEventItem.IsFull ?
                    Language.Get("PiggyBank.Full", "Events") :
                    m_PiggyBankEventItem.Balance.ToString();
        }

        IAPProduct product = m_PiggyBankPart.IapProduct;

        if (iapProductInfo && product != null)
        {
            var price = product.GetPrice();
            iapProductInfo.text = price + " " + product.GetCurrency();
        }

        if (buyButton)
        {
            // Buying is allowed when the active part reports ready or the bank is full.
            buyButton.interactable = m_PiggyBankPart.IsReadyToBuy || m_PiggyBankEventItem.IsFull;
        }

        if (m_ProgressBar)
        {
            if (m_ProgressBar is UIProgressBarWithCustomTextures)
            {
                var tmpProgressbar = m_ProgressBar as UIProgressBarWithCustomTextures;

                // Finds the first min-to-max buy part whose MinValue the balance has passed. The
                // bar sprite part placed at that fraction is then reset to a fill amount of 0,
                // keeping its sprite and UV offset.
                var tmp = m_PiggyBankEventItem.BuyIapParts.Find(x => x is Piggybank.PiggyBankBuyIapFromMinToMaxEventPart && m_PiggyBankEventItem.Balance > x.MinValue);

                if (tmp != null)
                {
                    // E.g. MinValue 500 with MaxBalance 1000 gives 0.5; the float cast keeps
                    // integer division from giving 0.
                    var tmpFillAmount = (float) tmp.MinValue / m_PiggyBankEventItem.MaxBalance;

                    var tmpIndex = tmpProgressbar.SpriteParts.FindIndex(x => x.fillAmount == tmpFillAmount);
                    if (tmpIndex != -1)
                    {
                        var newParts = new ComplexImage.SpritePart
                        {
                            fillAmount = 0f,
                            sprite = tmpProgressbar.SpriteParts[tmpIndex].sprite,
                            uvOffset = tmpProgressbar.SpriteParts[tmpIndex].uvOffset
                        };

                        tmpProgressbar.SpriteParts[tmpIndex] = newParts;
                    }
                }
            }

            // The second value is MaxValue minus balance, e.g. 1000 - 300 gives 700, and the bar's
            // own current value is passed back unchanged.
            m_ProgressBar.SetData(m_ProgressBar.MaxValue,
                m_ProgressBar.MaxValue - m_PiggyBankEventItem.Balance,
                m_ProgressBar.CurrentValue,
                false,
                m_PiggyBankEventItem.IsFull);
        }
        // Every refresh, including the one after a purchase, lets the buy button be clicked again.
        buyButtonPressed = false;
    }

    [ContextMenu("UpdateData")]
    private void UpdateData()
    {
        // The cast gives null when the current special event is not a piggy bank event.
        m_PiggyBankEventItem = this.m_SpecialEvent as Piggybank.PiggyBankEventItem;
        BuildProgressBar();
    }

    public void BuildProgressBar()
    {
        if (m_ProgressBar)
        {
            m_ProgressBar.Clear();
            // The bar runs from 0 to the event's MaxBalance, with one part per buy part, indexed
            // in list order and placed at its MinValue.
            m_ProgressBar.MaxValue = m_PiggyBankEventItem.MaxBalance;
            m_ProgressBar.MinValue = 0;

            for (int i = 0; i < m_PiggyBankEventItem.BuyIapParts.Count; i++)
            {
                var eventPart = m_PiggyBankEventItem.BuyIapParts[i];
                m_ProgressBar.CreatePart(i, eventPart.MinValue);
            }
        }
    }

    public void OnHelperButtonClick()
    {
        var tmpPopup = UIMainController.Instance.GetWindow<UIEventWindow>("PiggyBankHelperPopup");
        tmpPopup.OpenPopup();
    }

    public virtual void BuyButtonClick()
    {
        // Ignores clicks while a purchase or confirmation is under way, and every outcome clears
        // the flag again.
        if (buyButtonPressed) return;

        buyButtonPressed = true;

        _balanceBeforeBuy = m_PiggyBankEventItem.Balance;

        if (m_PiggyBankEventItem.IsFull)
        {
            // A full bank buys at once with analytics stage 2. Otherwise the player confirms first
            // and the purchase uses stage 1, while declining just frees the button.
            BuyPiggyBank(2);
        }
        else
        {
            var popup = UIMainController.Instance.GetWindow<UIPiggyBankConfirmPopup>("PiggyBankConfirmPopup");
            popup.OpenPopup(delegate (PopupCallbackParameters parameters)
            {
                if (parameters.CallbackType == PopupCallbackType.Accepted)
                {
                    BuyPiggyBank(1);
                }
                else
                {
                    buyButtonPressed = false;
                }
            });
        }
    }

    private void BuyPiggyBank(int analyticIndex)
    {
        // The purchase starts only after the connection check passes; with no connection, the
        // lost-connection popup opens and the button is freed.
        NetworkUtilities.CheckInternetConnection((callback) =>
        {
            if (callback)
            {
                m_PiggyBankPart.BuyIapProduct((product, result) =>
                {
                    // Cleared on any store result, while rewards, refresh and analytics follow
                    // only on Authorized.
                    buyButtonPressed = false;
                    if (result == TXN_RESULT.Authorized)
                    {
                        // UpdateData rebuilds the bar before UpdateElements redraws it, so a
                        // changed MaxBalance shows at once.
                        Collect();
                        UpdateData();
                        UpdateElements();
                        //Analytics
                        SendAnalytics(analyticIndex);
                    }
                });
            }
            else
            {
                var popup = UIMainController.Instance.GetWindow<UILostConnectionPopup>("LostConnection");
                popup.OpenPopupCheckConnectionFB(delegate (PopupCallbackParameters x)
                {
                });
                buyButtonPressed = false;
            }
        }, 5);
    }

    private void BuyStart()
    {
    }

    protected virtual void Collect()
    {
        var tmpCurrencyController = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").currencyController;
        var tmpCoinPanel = tmpCurrencyController.GetCurrencyItem(SoftCurrencyType.Coins);

        // The fly path ends at the coin icon of the HUD currency panel.
        m_FlyPath.targetPosition = tmpCoinPanel.currencyImage.transform;

        // All coroutines start at once but each waits its index times the delay, e.g. 5 items with
        // a 0.1 s delay leave at 0, 0.1, 0.2, 0.3 and 0.4 s.
        for (int i = 0; i < m_MaxFlyItemsCount; i++)
        {
            StartCoroutine(DoCollectRoutine(i));
        }
    }

    protected virtual IEnumerator DoCollectRoutine(int i)
    {
        yield return new WaitForSeconds(i * m_FlyItemDelayDuration);

        var flyObject = this.InstantiateClone(FlyObject, m_Root, Sibling.SetAsLastSibling, true);

        flyObject.transform.SetParent(m_Root);
        flyObject.transform.position = m_FlyPath.spawnPostion.position;
        flyObject.transform.localScale = Vector3.one;

        AudioManager.Instance.PlayUISound("coin_add");
        
        // Flies through p1 to the target; FlyTo returns the flight time, and the clone is
        // destroyed only after it.
        float tmpFlyDuration = flyObject.FlyTo(
            m_FlyPath.targetPosition.position,
            m_FlyPath.p1.position,
            Vector2.one * 1.5f,
            m_FlyItemDuration);

        yield return new WaitForSeconds(tmpFlyDuration);

        Destroy(flyObject.gameObject);
    }

    public void AddBalance()
    {
        // Adds a fixed 299 to the balance and refreshes the popup at once.
        m_PiggyBankEventItem.Balance += 299;
        UpdateElements();
    }

    private void SendAnalytics(int rewardStage)
    {
        // The reward stage is set only around the Reward event and reset to 0 before the Update
        // event is tracked.
        SpecialEventAnalyticsObject.rewards.Add(new SpecialEventAnalyticsObject.Reward
        {
            id = "Coins",
            amount = _balanceBeforeBuy
        });
        SpecialEventAnalyticsObject.rewardStagePiggyBank = rewardStage;
        RanchoBlastAnalytics.RanchoBlastAnalyticsController.Instance.TrackSpecialEvent(m_PiggyBankEventItem,RanchoBlastAnalytics.SpecialEventAction.Reward);
        SpecialEventAnalyticsObject.rewardStagePiggyBank = 0;
        RanchoBlastAnalytics.RanchoBlastAnalyticsController.Instance.TrackSpecialEvent(m_PiggyBankEventItem, RanchoBlastAnalytics.SpecialEventAction.Update);
    }
}
