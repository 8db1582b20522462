/*
 * Rewarded-ad button inside the journal entry. AdsQuestInJournal.Init calls Init first to set the
 * owner and the coin amount. A completed ad, or the cheat success button, runs Success, which
 * closes the button and the owning entry and sends the coins through RewardDisplayer. Failure and
 * skip go to the base class handlers.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using DG.Tweening;

public class UIAdvertisementButtonOnJournal : UIAdvertisementButtonBase
{
    [SerializeField] private Transform coin;
    [SerializeField] private GameObject buttonPanel;

    private AdsQuestInJournal adsQuestInJournal;
    /// <summary>
    /// Holds 100 until Init sets the amount from the owner.
    /// </summary>
    private int rewardCoins = 100;

    [SerializeField] private DOTweenAnimation _buttonCloseAnim;
    [SerializeField] private DOTweenAnimation _buttonOpenAnim;
    [SerializeField] private TMP_Text rewardCoinsText;

    /// <summary>
    /// Lazy lookup on buttonPanel by the id "close", with the result cached; it stays null if no
    /// component has that id.
    /// </summary>
    private DOTweenAnimation buttonCloseAnim
    { 
        get
        {
            if (_buttonCloseAnim == null)
            {
                _buttonCloseAnim = buttonPanel.GetComponents<DOTweenAnimation>()
                    .FirstOrDefault(o => o.id == "close");
            }
            return _buttonCloseAnim;
        } 
    }
    private DOTweenAnimation buttonOpenAnim
    { 
        get
        {
            if (_buttonOpenAnim == null)
            {
                _buttonOpenAnim = buttonPanel.GetComponents<DOTweenAnimation>()
                    .FirstOrDefault(o => o.id == "spawn");
            }
            return _buttonOpenAnim;
        } 
    }

    /// <summary>
    /// Inspector menu action that fetches both tweens again by id, overwriting the serialized
    /// references.
    /// </summary>
    [ContextMenu("Reset animation tranzitions")]
    public void resetTranzitions()
    {
        _buttonCloseAnim = buttonPanel.GetComponents<DOTweenAnimation>()
            .FirstOrDefault(o => o.id == "close");
        _buttonOpenAnim = buttonPanel.GetComponents<DOTweenAnimation>()
            .FirstOrDefault(o => o.id == "spawn");
    }

    /// <summary>
    /// Fetched from UIMainController on every access, not cached.
    /// </summary>
    private RewardDisplayer rewardDisplayer
    {
        get { return UIMainController.Instance.GetWindow<RewardDisplayer>("RewardDisplayer"); }
    }
        
    public void Init(AdsQuestInJournal adsQuestInJournal, int rewardCoins, bool isNeedOpenAnim = false)
    {
        this.adsQuestInJournal = adsQuestInJournal;
        this.rewardCoins = rewardCoins;

        rewardCoinsText.text = rewardCoins.ToString();
        // The owner passes true only when it shows the entry again after it was hidden.
        if (isNeedOpenAnim)
        {
            buttonOpenAnim.tween.Restart();
        }
    }

    protected override void AdsCompleted(AdsProvider eventSource)
    {
        base.AdsCompleted(eventSource);
        Success();
    }

    public void Success()
    {
        Close();
        adsQuestInJournal.Close();
        // The coins are granted in the callback given to SendCurrency, not at this call.
        rewardDisplayer.SendCurrency(SoftCurrencyType.Coins, coin, rewardCoins, transform, () => {
            MonoSingleton<GameController>.Instance.AddRewardCoins(rewardCoins, CurrencySource.Advertisement);
        });
    }
        
    private void Close() {
        buttonCloseAnim.tween.Restart();
    }
        
    /// <summary>
    /// The cheat buttons go through the same handlers as real ad results, with a fixed provider
    /// value.
    /// </summary>
    public void OnCheatButtonSuccess()
    {
        AdsCompleted(AdsProvider.IronSource);
    }
        
    public void OnCheatButtonFail()
    {
        AdsFailed(AdsProvider.IronSource);
    }
        
    public void OnCheatButtonSkip()
    {
        AdsSkipped(AdsProvider.IronSource);
    }
}
